/*
 * A machine usage entry on Info: area with four decimals, Stunden and KostenProHa with five, plus
 * a RessourcenTyp.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class MaschinenInfo : Info
    {
        public string MaschinenName { get; set; }

        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double Flaeche { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double Stunden { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double KostenProHa { get; set; }
        public RessourcenTyp RessourcenTyp { get; set; }
    }
}
