/*
 * A farm master record that adds street, town and postal code to Stammdatum.
 */
namespace Pflanzenbau.Data
{
	public class Betrieb : Stammdatum
	{
		public string Strasse { get; set; }
		public string Ort { get; set; }
		public string Plz { get; set; }
	}
}
