using System.Collections.Generic;

namespace BrabeTia;

/// Texts that come with the data (units, categories, ...), translated by the table the app loads.
public static class LanguageTranslation
{
    static Dictionary<string, string> translations = new Dictionary<string, string>();

    public static void SetTranslations(Dictionary<string, string> dictionary) =>
        translations = dictionary ?? new Dictionary<string, string>();

    /// The translation of id, or id itself where the table has none.
    public static string Translate(this string id) =>
        id != null && translations.TryGetValue(id, out var text) ? text : id;
}
