/*
 * Defines feature keys as static strings, so code compares plain string values.
 */
namespace Pflanzenbau.Data
{
	public class PflanzenbauFeature
	{
		public static string IsoBusTotals = "IsoBusTotals";
		public static string IsoMachineDescription = "IsoMachineDescription";

		public static string GlobalerSollwert = "GlobalerSollwert";
		public static string MittelAnlegen = "MittelAnlegen";
		public static string MaschinenAnlegen = "MaschinenAnlegen";
		/// <summary>
		/// This member name has an umlaut, but its value is the ASCII spelling "SchlaegeAnlegen";
		/// TätigkeitAnlegen works the same way, so stored data and comparisons use the ae forms.
		/// </summary>
		public static string SchlägeAnlegen = "SchlaegeAnlegen";
		public static string PersonAnlegen = "PersonAnlegen";
		public static string BetriebAnlegen = "BetriebAnlegen";
		public static string FruchtAnlegen = "FruchtAnlegen";
		public static string SorteAnlegen = "SorteAnlegen";
		public static string TätigkeitAnlegen = "TaetigkeitAnlegen";

		public static string PersonenbezogeneZeiterfassung = "PersonenbezogeneZeiterfassung";

		public static string AussaatKoernerProQm = "AussaatKoernerProQm";
		
	}
}
