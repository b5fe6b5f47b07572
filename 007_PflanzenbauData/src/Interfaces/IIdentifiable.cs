/*
 * Contract for any type that exposes a read-only string Id.
 */
namespace Pflanzenbau.Data.Interfaces
{
    public interface IIdentifiable
    {
        string Id { get; }
    }
}
