/*
 * Nutrient values for N, P, K, CaO, MgO, S and B, each written to JSON rounded to five decimals;
 * summaries, seasons and removals build on it.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
    public class Naehrstoffe
    {
		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double N { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double P { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double K { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double CaO { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double MgO { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double S { get; set; }

		[JsonConverter(typeof(DoubleConverter<P5>))]
		public double B { get; set; }

		/// <summary>
		/// Compares the stored values exactly, so 0.000001 counts as not empty even though it is
		/// written as 0 (0.1 + 0.5 truncates to 0).
		/// </summary>
		public bool IsEmpty()
		{
			return N == 0.0 && P == 0.0 && K == 0.0 && CaO == 0.0 && MgO == 0.0 && S == 0.0 && B == 0.0;
		}
	}
}
