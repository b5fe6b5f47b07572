using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	/// <summary>
	/// Node of an ISOBUS machine element tree; each element can hold sub-elements and counters.
	/// </summary>
	public class IsoMachineElement
	{
		public ushort ObjectId { get; set; }
		public string Designator { get; set; }

		public List<IsoMachineElement> SubElements { get; set; }
		public List<IsoMachineTotal> Totals { get; set; } 
	}

	/// <summary>
	/// ISOBUS total value with the scale, offset, decimal count and unit used to display it.
	/// </summary>
	public class IsoMachineTotal
	{
		public ushort DDI { get; set; }
		public string Designator { get; set; }
		public int Value { get; set; }
		public decimal DecimalValue { get; set; }

		public int VpnOffset { set; get; }
		public double VpnScale { get; set; }
		public byte VpnNumberOfDecimals { get; set; }
		public string VpnUnitDesignator { get; set; }
	}

	/// <summary>
	/// Names of feature switches; each field holds the exact string stored in feature lists.
	/// </summary>
	public class PflanzenbauFeature
	{
		/// <summary>
		/// Fields are static but not readonly, so they can be reassigned at runtime.
		/// </summary>
		public static string IsoBusTotals = "IsoBusTotals";
		public static string IsoMachineDescription = "IsoMachineDescription";

		public static string GlobalerSollwert = "GlobalerSollwert";
		public static string MittelAnlegen = "MittelAnlegen";
		public static string MaschinenAnlegen = "MaschinenAnlegen";
		/// <summary>
		/// The field name uses an umlaut, but the string value does not; the string value is what
		/// gets stored.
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
