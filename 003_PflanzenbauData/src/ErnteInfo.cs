/*
 * Harvest record built on Info: area is written with four decimals, amount per hectare with five
 * and total amount with two.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class ErnteInfo : Info
	{
		public string SortenNameEx { get; set; }

		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double ErnteFlaeche{ get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MengeProHa { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P2>))]
		public double MengeGesamt { get; set; }
		
		public string EinheitName { get; set; }
	}
}
