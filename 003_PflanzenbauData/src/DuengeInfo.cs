/*
 * Fertilizer application record built on Info: product name, treated area, amount per hectare with
 * its unit name and amounts for N, P, K, CaO, MgO, S and B. N, P, K, CaO and MgO each also carry a
 * paired ...100 value. The area is written rounded to four decimals, every nutrient value to five.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class DuengeInfo : Info
	{
		public string MittelName { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double Flaeche{ get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MengeProHa { get; set; }
		
		public string EinheitName { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double N { get; set; }

		/// <summary>
		/// Each ...100 member is stored on its own; nothing here derives it from its counterpart,
		/// so both must be set by whoever fills the record.
		/// </summary>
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
