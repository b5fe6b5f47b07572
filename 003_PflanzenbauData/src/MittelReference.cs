/*
 * A product used in a documentation entry, with rate per hectare and unit id, plus a machine UUID,
 * an ISOBUS DDI number and an integer value.
 */
namespace Pflanzenbau.Data
{
	public class MittelReference
	{
		public string MittelId { get; set; }
		public double MengeProHa { get; set; }
		public string EinheitId { get; set; }

		//Isobus Params
		public string MaschineUUID { get; set; }
		public ushort IsoDDI { get; set; }
		public int IsoWert { get; set; }
	}
}
