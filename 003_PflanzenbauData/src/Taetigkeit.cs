/*
 * An activity master record with number, optional standard id and name, selectable field names and
 * a documentation entry used as its template.
 */
namespace Pflanzenbau.Data
{
    public class Taetigkeit : Stammdatum
    {
        public string Nummer { get; set; }
        public int? StandardId { get; set; }
        public string StandardName { get; set; }
        public string[] AuswahlFelder { get; set; }

        public PflanzenbauDokumentation Template { get; set; }
    }
}
