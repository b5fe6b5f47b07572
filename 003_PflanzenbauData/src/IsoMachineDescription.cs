/*
 * Plain data classes describe a machine as a tree: each element has an object id, nested
 * sub-elements and a list of totals, and each total a DDI with its value and offset, scale,
 * decimals and unit fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class IsoMachineElement
	{
		public ushort ObjectId { get; set; }
		public string Designator { get; set; }

		public List<IsoMachineElement> SubElements { get; set; }
		public List<IsoMachineTotal> Totals { get; set; } 
	}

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
}
