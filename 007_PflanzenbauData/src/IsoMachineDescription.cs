/*
 * Describes an ISO machine as a tree: each element nests further elements in SubElements and lists
 * IsoMachineTotal entries, each keyed by a DDI and holding an int Value, a DecimalValue and Vpn
 * offset, scale, decimals and unit fields.
 */
using System.Collections.Generic;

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
              
        public int VpnOffset { get; set; }

        public double VpnScale { get; set; }
        
        public byte VpnNumberOfDecimals { get; set; }

        public string VpnUnitDesignator { get; set; }
    }
}
