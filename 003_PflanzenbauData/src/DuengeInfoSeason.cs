/*
 * Nutrient values for one season that add an area, written rounded to four decimals.
 */
using Newtonsoft.Json;
namespace Pflanzenbau.Data
{
	public class DuengeInfoSeason : DuengeInfoSummary
	{
		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double Flaeche { get; set; }
	}
}
