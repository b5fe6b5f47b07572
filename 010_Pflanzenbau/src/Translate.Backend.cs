using System.Globalization;

namespace Pflanzenbau
{
    public static partial class Translate
    {
        // Texts of the FenriNia sync, the catalogue activation and the review prompt, from the asset
        // Translations/pflanzenbau_backend_<language>.json (filled before the static constructor runs).
        static readonly string backendTextsLanguage = ManagementBase.TextTable.Apply(typeof(Translate), "pflanzenbau_backend", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        public static string NoRightToActivateConsumables { get; private set; }
        public static string NoteTextSeedAmountProportions { get; private set; }
        public static string NoteTextSupplyAmountProprtion { get; private set; }
        public static string NoteTextHarvestAmountProportion { get; private set; }
        public static string NoteTextHarvestProportion { get; private set; }
        public static string AppReviewTitel { get; private set; }
        public static string AppReviewText { get; private set; }
        public static string AppReviewBewerten { get; private set; }
        public static string AppReviewSpäter { get; private set; }
        public static string Nie { get; private set; }
        public static string GeradeEben { get; private set; }
        public static string VorMinuten { get; private set; }
        public static string VorStunden { get; private set; }
        public static string AmDatum { get; private set; }

        /// <summary>
        /// Fills the placeholders of a text with the current culture's number format.
        /// </summary>
        public static string Format(string text, params object[] args) => string.Format(CultureInfo.CurrentCulture, text, args);
    }
}
