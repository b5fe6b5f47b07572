/*
 * A unit record with id, name, kind, base unit name and a factor, stored as given.
 */
namespace Pflanzenbau.Data
{
	public class Einheit
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public EinheitenArt Art { get; set; }
		public string BasisEinheit { get; set; }
		public double Faktor { get; set; }
	}
}
