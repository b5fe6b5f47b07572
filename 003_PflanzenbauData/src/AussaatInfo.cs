/*
 * Sowing record built on Info: seed number, variety name, sown area, amount per hectare and in
 * total with its unit name, and optional seed properties, each number rounded on write by its
 * converter.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class AussaatInfo : Info
	{
		public string SaatNummer { get; set; }
		public string SortenNameEx { get; set; }

		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double AussaatFlaeche { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MengeProHa { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MengeGesamt { get; set; }
		public string EinheitName { get; set; }
		
		/// <summary>
		/// These optional values use the two-decimal converter, which rounds halves away from zero,
		/// so 0.125 is written as 0.13.
		/// </summary>
		[JsonConverter(typeof(DoubleConverter<P2>))]
		public double? TausendKornGewicht { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P2>))]
		public double? KeimfaehigkeitInProzent { get; set; }
		
		[JsonConverter(typeof(DoubleConverter<P2>))]
		public double? KoernerProQm { get; set; }
	}
}
