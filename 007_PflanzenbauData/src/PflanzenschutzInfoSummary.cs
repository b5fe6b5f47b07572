/*
 * Per-hectare cost values in six categories, each nullable and written with two decimals through
 * PCurrency.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class PflanzenschutzInfoSummary
    {
        /// <summary>
        /// A null value stays distinct from 0, so a category with no value can be told apart from
        /// one that cost nothing.
        /// </summary>
        [JsonConverter(typeof(DoubleConverter<PCurrency>))]
        public double? HerbizideKostenProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<PCurrency>))]
        public double? FungizideKostenProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<PCurrency>))]
        public double? InsektizideKostenProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<PCurrency>))]
        public double? HalmverstaerkerKostenProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<PCurrency>))]
        public double? BeizmittelKostenProHa { get; set; }
        [JsonConverter(typeof(DoubleConverter<PCurrency>))]
        public double? SonstigePSKostenProHa { get; set; }
    }
}
