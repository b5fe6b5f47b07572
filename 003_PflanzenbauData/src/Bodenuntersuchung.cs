/*
 * Holds the latest soil test values, each with its own date, and writes every value to JSON
 * rounded to five decimals.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class Bodenuntersuchung
	{
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double N { get; set; }
		public System.DateTime DatumN { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double P2O5 { get; set; }
		public System.DateTime DatumP2O5 { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double K2O { get; set; }
		public System.DateTime DatumK2O { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double pH { get; set; }
		public System.DateTime DatumpH { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MgO { get; set; }
		public System.DateTime DatumMgO { get; set; }

		/// <summary>
		/// Empty means all five values are exactly zero; the dates are not checked, so a test with
		/// set dates but zero values still counts as empty.
		/// </summary>
		public bool IsEmpty()
		{
			return (N == 0.0) && (P2O5 == 0.0) && (K2O == 0.0) && (pH == 0.0) && (MgO == 0.0);
		}
	}
}
