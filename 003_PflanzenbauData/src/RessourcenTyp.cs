/*
 * Declares two named values, maschine and person, telling resource kinds apart.
 */
namespace Pflanzenbau.Data
{
    public enum RessourcenTyp
    {
        maschine,
        person
    }
}
