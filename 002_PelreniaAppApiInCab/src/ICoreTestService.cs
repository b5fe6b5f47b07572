/*
 * Declares a concrete, instantiable class whose only member is an empty public parameterless
 * constructor.
 */
namespace Pelrenia.App.Api.InCab
{
    public class ICoreTestService
    {
        public ICoreTestService()
        {

        }
    }
}
