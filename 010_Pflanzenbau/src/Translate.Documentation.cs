namespace Pflanzenbau
{
	public static partial class Translate
	{
		// Texts of the documentation screens, filled from Translations/pflanzenbau_<language>.json (see Translate.Initialize.cs).
		public static string ZugewiesenAn { get; private set; }
	}
}
