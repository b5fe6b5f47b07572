/*
 * A plain holder with one read-write string property, Waehrung, and no behavior.
 */
namespace Pflanzenbau.Data
{
    public class MetaInformation
    {
        public string Waehrung { get; set; }
    }
}
