/*
 * A planned total written with two decimals. EinheitId is an int here, while Einheit uses string
 * Ids.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Ertrag
    {
        [JsonConverter(typeof(DoubleConverter<P2>))]
        public double Gesamt { get; set; }
        public int EinheitId {get; set;}
        public string EinheitName { get; set; }
    }
}
