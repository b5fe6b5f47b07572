/*
 * Gives a MittelReference's per-hectare amount in liters, converted from its unit id.
 */
using Pflanzenbau;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public static class ElledorExtensions
	{
		public static double LiterProHa(this MittelReference mref)
		{
			return ElledorController.ConvertToLiter(mref.MengeProHa, mref.EinheitId);
		}
	}
}
