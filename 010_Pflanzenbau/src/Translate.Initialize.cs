using ManagementBase;

namespace Pflanzenbau
{
	public static partial class Translate
	{
		public static string NeuePlanbuchungEmpfangen { get; private set; }

		/// Texts from the asset Translations/pflanzenbau_<language>.json, German where a language lacks one.
		static void Initialize(string languageCode)
		{
			CurrentLanguageCode = TextTable.Apply(typeof(Translate), "pflanzenbau", languageCode);
		}
	}
}
