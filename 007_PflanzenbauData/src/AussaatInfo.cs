/*
 * A seeding entry that inherits Datum and HarvestYear from Info. Its doubles are rounded only when
 * they are written to JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class AussaatInfo : Info
    {
        public string SaatNummer { get; set; }
        public string SortenNameEx { get; set; }

        /// <summary>
        /// Four decimals on output, while the two quantities below keep five.
        /// </summary>
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double AussaatFlaeche { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MengeProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MengeGesamt { get; set; }

        public string EinheitName { get; set; }
    }
}
