/*
 * Language settings that raise SettingsChanged, and a command that turns those settings into a
 * byte array.
 */
namespace Pelrenia.App.Api.InCab {
	public interface IISO11783LanguageSettings
	{
		event System.Action SettingsChanged;

		string Language { get; }
		byte Unit { get; }
		byte DecimalSymbol { get; }
		byte DateFormat { get; }
		byte TimeFormat { get; }
	}

	public interface IISO11783LanguageCommand {
		byte[] Create(IISO11783LanguageSettings languageSettings);
	}
}
