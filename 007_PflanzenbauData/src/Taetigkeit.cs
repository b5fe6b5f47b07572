/*
 * A Stammdatum entry with an optional StandardId, a string array AuswahlFelder and a complete
 * PflanzenbauDokumentation stored as Template.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Taetigkeit : Stammdatum
    {
        public string Nummer {get; set; }
        public Nullable<int> StandardId {get; set; }
        public string StandardName {get; set; }
        public String[] AuswahlFelder { get; set; }

        public PflanzenbauDokumentation Template {get; set; }
    }
}
