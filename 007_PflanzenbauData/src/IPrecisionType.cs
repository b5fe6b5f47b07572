/*
 * Internal contract for types that expose an integer Precision value.
 */
namespace Pflanzenbau.Data
{
    internal interface IPrecisionType
    {
        int Precision { get; }
    }
}
