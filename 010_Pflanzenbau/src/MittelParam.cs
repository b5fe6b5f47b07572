/*
 * Pairs a product reference and product with its computed fill amount.
 */
using Data = Pflanzenbau.Data;

namespace Pflanzenbau
{
	class MittelParam
	{
		public double Menge;
		public Data.MittelReference Mref;
		public Data.Mittel Mittel;
	}
}
