/*
 * Defines a contract whose implementers supply one parameterless Register operation that returns
 * nothing.
 */
namespace Pelrenia.App.Api.InCab
{
    public interface IComponent
    {
        void Register();
    }
}
