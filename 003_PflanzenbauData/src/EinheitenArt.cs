/*
 * Declares five named unit kinds, from anzahl through zeit.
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
