/*
 * Carries meta information, of which only the string Waehrung is modeled.
 */
namespace Pflanzenbau.Data
{
    public class MetaInformation
    {
        public string Waehrung { get; set; }
    }
}
