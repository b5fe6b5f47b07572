/*
 * Describes one crop grown on a field in a harvest year, with its planned yield; Flaeche is
 * written to JSON rounded to four decimals, the other members as they are.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class AngebauteFrucht
	{
		public short Erntejahr { get; set; }
		public short AnbauNummer { get; set; }

		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double Flaeche { get; set; }
		public string FruchtId { get; set; }
		public string SorteId { get; set; }
		public Ertrag PlanErtrag { get; set; }
		public string SowingType { get; set; }
	}
}
