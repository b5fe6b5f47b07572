/*
 * Cost per hectare for each plant protection category, each one optional and written to JSON
 * rounded to two decimals through the PCurrency precision.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class PflanzenschutzInfoSummary
	{
		/// <summary>
		/// Half cents round away from zero on write: 12.125 gives 1212.5 + 0.5, truncated to 1213,
		/// so 12.13 is written.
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
