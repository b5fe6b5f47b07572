/*
 * Adds no members of its own; it reuses the nutrient values, their five-decimal rounding and the
 * IsEmpty check of Naehrstoffe.
 */
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class DuengeInfoSummary : Naehrstoffe
	{
	}
}
