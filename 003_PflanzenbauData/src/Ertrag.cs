/*
 * A yield total rounded to two decimals on write, with its unit as an int id and as a name.
 */
using Newtonsoft.Json;
namespace Pflanzenbau.Data
{
	public class Ertrag
	{
		[JsonConverter(typeof(DoubleConverter<P2>))]
		public double Gesamt { get; set; }
		
		public int EinheitId { get; set; }
		public string EinheitName { get; set; }
	}
}
