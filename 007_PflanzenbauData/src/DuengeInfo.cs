/*
 * An application entry that extends Info with MittelName, Flaeche, MengeProHa and EinheitName,
 * plus a set of nutrient values. Most of those values come in a plain form and a form ending in
 * 100.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class DuengeInfo : Info
    {
        public string MittelName { get; set; }
        /// <summary>
        /// Four decimals on output, while every other double here is written with five.
        /// </summary>
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double Flaeche { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MengeProHa { get; set; }
        public string EinheitName { get; set; }

        /// <summary>
        /// N, P, K, CaO and MgO each have a partner ending in 100. S and B appear only once, with
        /// no such partner.
        /// </summary>
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double N { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double N100 { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double P { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double P100 { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double K { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double K100 { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double CaO { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double CaO100 { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MgO { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double MgO100 { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double S { get; set; }
        [JsonConverter(typeof(DoubleConverter<P5>))]
        public double B { get; set; }
    }
}
