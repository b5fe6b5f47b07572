using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace ManagementBase
{
	public static partial class Translate
	{
		// Texts read by the consent screen and the analytics switch.
		public static string AnalyticsHeadline { get; private set; }
		public static string AnalyticsToggleText { get; private set; }
		public static string Datenschutzeinstellungen { get; private set; }
		public static string WirNutzenFirebaseAnalytics { get; private set; }
		public static string Essentiell { get; private set; }
		public static string Entwicklung { get; private set; }
		public static string AlleAkzeptieren { get; private set; }
		public static string Speichern { get; private set; }

		static void Initialize(string languageCode)
		{
			CurrentLanguageCode = TextTable.Apply(typeof(Translate), "managementbase", languageCode);
		}
	}

	/// <summary>
	/// Fills the static text properties of a Translate class from the asset
	/// "Translations/&lt;table&gt;_&lt;language&gt;.json" (an object of property name to text): first
	/// the German table, then the table of the language over it, so texts a language lacks stay German.
	/// </summary>
	public static class TextTable
	{
		public const string DefaultLanguage = "de";

		/// Returns the language applied: languageCode if it has a table, else German.
		public static string Apply(Type translate, string table, string languageCode)
		{
			Fill(translate, Load(table, DefaultLanguage));
			if (languageCode == DefaultLanguage)
				return DefaultLanguage;
			var texts = Load(table, languageCode);
			Fill(translate, texts);
			return texts != null ? languageCode : DefaultLanguage;
		}

		static Dictionary<string, string> Load(string table, string languageCode)
		{
			var json = AssetReader.LoadFile("Translations/" + table + "_" + languageCode + ".json");
			return json == null ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
		}

		static void Fill(Type translate, Dictionary<string, string> texts)
		{
			if (texts == null)
				return;
			foreach (var text in texts)
				translate.GetProperty(text.Key, BindingFlags.Public | BindingFlags.Static)?.SetValue(null, text.Value);
		}
	}
}
