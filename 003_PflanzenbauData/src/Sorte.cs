/*
 * A variety master record tied to a crop by FruchtId, with seed unit, short name and optional
 * thousand-kernel weight.
 */
namespace Pflanzenbau.Data
{
	public class Sorte : Stammdatum
	{
		public string Nummer { get; set; }
		public string FruchtId { get; set; }
		public Einheit EinheitSaatgut { get; set; }
		public string ShortName { get; set; }
		public double? TausendKornGewicht { get; set; }
	}
}
