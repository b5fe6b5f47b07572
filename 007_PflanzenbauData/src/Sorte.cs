/*
 * A Stammdatum entry tying a Nummer and a ShortName to its FruchtId, with an embedded
 * EinheitSaatgut.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Sorte : Stammdatum
    {
        public string Nummer { get; set; }
        public string FruchtId { get; set; }
        public Einheit EinheitSaatgut { get; set; }
        public string ShortName { get; set; }
    }
}
