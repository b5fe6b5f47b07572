/*
 * Enum of five unit kinds, anzahl through zeit.
 */
namespace Pflanzenbau.Data
{
    public enum EinheitenArt
    {
        anzahl,
        volumen,
        masse,
        fläche,
        zeit
    }
}
