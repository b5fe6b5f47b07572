/*
 * Names the harvested crop by id with its total amount and unit id, all written unrounded.
 */
using Newtonsoft.Json;
namespace Pflanzenbau.Data
{
	public class ErnteFruchtReference
	{
		public string FruchtId { get; set; }

		public double MengeGesamt { get; set; } //Gesamtertrag
		public string EinheitId { get; set; }
	}
}
