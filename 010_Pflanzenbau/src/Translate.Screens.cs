namespace Pflanzenbau
{
	public static partial class Translate
	{
		// Filled by Initialize from Translations/pflanzenbau_<language>.json like every other text.
		public static string FieldDetailHarvestYearHint { get; private set; }
	}
}
