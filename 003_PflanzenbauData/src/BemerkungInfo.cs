/*
 * A dated note built on Info, holding an activity name and free text.
 */
namespace Pflanzenbau.Data
{
	public class BemerkungInfo: Info
	{
		public BemerkungInfo()
		{ }

		public string Taetigkeit { get; set; }
		public string Text { get; set; }
	}
}
