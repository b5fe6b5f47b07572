/*
 * Enum telling whether a resource is a maschine or a person.
 */
namespace Pflanzenbau.Data
{
    public enum RessourcenTyp
    {
        maschine,
        person
    }
}
