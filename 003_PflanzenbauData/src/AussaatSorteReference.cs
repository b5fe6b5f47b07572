/*
 * Points a documentation entry at the sown variety and crop by id and holds the rate per hectare
 * with its unit id; none of its numbers go through a rounding converter.
 */
namespace Pflanzenbau.Data
{
    public class AussaatSorteReference
    {
		public string SorteId { get; set; }
        public string FruchtId { get; set; }
        public double MengeProHa { get; set; }
        public string EinheitId { get; set; }
		public double? TausendKornGewicht { get; set; }
		public double? KeimfaehigkeitInProzent { get; set; }
		public double? KoernerProQm { get; set; }
    }
}
