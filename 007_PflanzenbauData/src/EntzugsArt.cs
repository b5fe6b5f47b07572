/*
 * Enum with two values, basis and ernte, naming an Entzug kind.
 */
namespace Pflanzenbau.Data
{
    public enum EntzugsArt
    {
        basis,
        ernte
    }
}
