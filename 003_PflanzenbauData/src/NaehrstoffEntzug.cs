/*
 * Nutrient values paired with the kind of removal they describe, reusing Naehrstoffe.
 */
namespace Pflanzenbau.Data
{
	public class NaehrstoffEntzug : Naehrstoffe
    {
		public EntzugsArt EntzugsArt { get; set; }
	}
}
