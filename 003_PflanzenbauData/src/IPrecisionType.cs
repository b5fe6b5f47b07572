/*
 * Internal interface exposing a read-only integer Precision for implementing types.
 */
namespace Pflanzenbau.Data
{
    interface IPrecisionType
    {
        int Precision { get; }
    }
}
