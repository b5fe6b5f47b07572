/*
 * Holds the latest soil test for a field. Each of the five values has its own date and is written
 * to JSON with five decimals.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Bodenuntersuchung
    {
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double N { get; set; }
        public DateTime DatumN { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double P2O5 { get; set; }
        public DateTime DatumP2O5 { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double K2O { get; set; }
        public DateTime DatumK2O { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double pH { get; set; }
        public DateTime DatumpH { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MgO { get; set; }
        public DateTime DatumMgO { get; set; }

        /// <summary>
        /// Note: This a manual version and might need to be updated regularly
        /// </summary>
        public bool IsEmpty()
        {
            // Only the five values are checked, each with exact equality to zero, and the date
            // fields are ignored. A test whose values are all 0 but whose dates are set still
            // counts as empty.
            return 
                N == 0 &&
                P2O5 == 0 &&
                K2O == 0 &&
                pH == 0 &&
                MgO == 0;
        }
    }
}
