/*
 * Seven double values, each written with five decimals, along with an emptiness test. The subtype
 * NaehrstoffEntzug adds an EntzugsArt.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Naehrstoffe
    {
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double N { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double P { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double K { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double CaO { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MgO { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double S { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double B { get; set; }

        public bool IsEmpty()
        {
            // True only when every value is exactly 0. A tiny leftover such as 1e-9 makes it
            // false, and so does NaN, because NaN never equals 0.
            return N == 0 &&
                P == 0 &&
                K == 0 &&
                CaO == 0 &&
                MgO == 0 &&
                S == 0 &&
                B == 0;
        }
    }

    /// <summary>
    /// The inherited IsEmpty ignores EntzugsArt, so an entry that only has a type set still counts
    /// as empty.
    /// </summary>
    public class NaehrstoffEntzug : Naehrstoffe
    {
        public EntzugsArt EntzugsArt { get; set; }

    }
}
