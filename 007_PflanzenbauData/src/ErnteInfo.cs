/*
 * A harvest entry on Info. ErnteFlaeche is written with four decimals, MengeProHa with five, and
 * MengeGesamt with only two.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class ErnteInfo : Info
    {
        public string SortenNameEx { get; set; }
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double ErnteFlaeche { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MengeProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<P2>))]
        public double MengeGesamt { get; set; }

        public string EinheitName { get; set; }
    }
}
