/*
 * Adds the Strasse, Ort and Plz address fields to the shared Stammdatum base.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Betrieb : Stammdatum
    {
        public string Strasse {get; set; }
        public string Ort {get; set; }
        public string Plz {get; set; }        
    }
}
