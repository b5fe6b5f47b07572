/*
 * Machine use record built on Info: area is written rounded to four decimals, hours and cost per
 * hectare to five, along with the resource type.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class MaschinenInfo : Info
	{
		public string MaschinenName { get; set; }

		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double Flaeche{ get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double Stunden { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double KostenProHa{ get; set; }
		
		public RessourcenTyp RessourcenTyp { get; set; }
	}
}
