/*
 * A crop master record with number, short code, optional colour and optional thousand-kernel
 * weight. Its seed unit and its EinheitErnteHP unit are each held both as an id and as an embedded
 * Einheit. The seed unit id is a string while EinheitIdErnteHP is an int?.
 */
namespace Pflanzenbau.Data
{
	public class Frucht : Stammdatum
	{
		public string Nummer { get; set; }
		public string Kuerzel { get; set; }
		public int? Farbe { get; set; }
		
		public string EinheitIdSaatgut { get; set; }
		public Einheit EinheitSaatgut { get; set; }
		
		public int? EinheitIdErnteHP { get; set; }
		public Einheit EinheitErnteHP { get; set; }
		
		public double? TausendKornGewicht { get; set; }
	}
}
