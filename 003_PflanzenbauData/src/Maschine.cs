/*
 * A machine master record with identity numbers, optional working width, nominal area rate and
 * engine power, an optional farm id, a performance unit and three ISOBUS description strings.
 */
namespace Pflanzenbau.Data
{
	public class Maschine : Stammdatum
	{
		public string Nummer { get; set; }
		public string Kennzeichen { get; set; }
		/// <summary>
		/// These optional values are null when unknown and are written without a rounding
		/// converter.
		/// </summary>
		public double? ArbeitsbreiteInM { get; set; }
		public double? NormFlaechenleistungInHaProH { get; set; }
		public double? MotorleistungInKw { get; set; }
		public string FahrgestellNummer { get; set; }
		public int? BetriebId { get; set; }
		public Einheit Leistungseinheit { get; set; }

		public string IsoMachineDescription { get; set; }
		public string IsoClientNAME { get; set; }
		public string IsoStructureLabel { get; set; }
	}
}
