/*
 * Plant protection record built on Info: product name and unit name, with area written rounded to
 * four decimals and amount and cost per hectare to five.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class PflanzenschutzInfo : Info
	{
		public string MittelName { get; set; }

		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double Flaeche{ get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MengeProHa { get; set; }
		
		public string EinheitName { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double KostenProHa { get; set; }
	}
}
