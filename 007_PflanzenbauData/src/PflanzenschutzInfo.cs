/*
 * An application entry on Info with MittelName, area at four decimals, MengeProHa and KostenProHa
 * at five, and EinheitName.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class PflanzenschutzInfo : Info
    {
        public string MittelName { get; set; }
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double Flaeche { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MengeProHa { get; set; }
        public string EinheitName { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double KostenProHa { get; set; }
    }
}
