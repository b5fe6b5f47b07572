/*
 * Seasonal Naehrstoffe values, extended by a Flaeche that is written with four decimals.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class DuengeInfoSeason : DuengeInfoSummary
    {
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double Flaeche { get; set; }
    }
}
