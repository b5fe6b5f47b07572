/*
 * Holds the program's user-visible texts as static string properties, one per label, message or
 * title, all set for a single language at a time. Callers only read them, since every setter is
 * private and only code inside Translate can assign a value. The static constructor runs before
 * the first read of any property and passes the two-letter ISO code of the current culture to
 * Initialize. Because everything is static, every part of the process sees the same language and
 * the same values.
 */
using System;
using System.Xml.Serialization;

namespace ManagementBase
{
	public static partial class Translate
	{
		/// <summary>
		/// The runtime runs a static constructor once, before the first access to any static member
		/// of Translate, so no caller can read a text before Initialize has been called. If
		/// Initialize throws here, the type cannot be used: every later access to Translate raises
		/// TypeInitializationException, not just the first one.
		/// </summary>
		static Translate()
		{
			// TwoLetterISOLanguageName keeps only the language of a culture: "de-DE" and "de-AT"
			// both give "de", "en-US" gives "en", and the invariant culture gives "iv". The
			// culture read is the one current on the thread that first touches Translate, so
			// changing the culture later leaves these texts as they are unless Initialize runs
			// again.
			Initialize (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
		}

		#region Texts
		/// <summary>
		/// Unlike the properties below, this one holds a language code rather than a text, but the
		/// same rules apply to it. It is public to read and private to set, and it stays null until
		/// code in Translate assigns it.
		/// </summary>
		public static string CurrentLanguageCode { get; private set; }
		/// <summary>
		/// Each text property has a public getter and a private setter, so the texts can only be
		/// replaced from inside Translate and never by the screens that show them. A property that
		/// no code has assigned reads as null, the default for a string, not as an empty string.
		/// </summary>
		public static string Abmelden { get; private set; }
		public static string AbmeldenUndLokaleDatenLöschen { get; private set; }
		public static string AktualisierungErfolgreich { get; private set; }
		public static string AktualisierungFehlgeschlagen { get; private set; }
		public static string Anmelden { get; private set; }
		public static string Anmeldung365FenriNia { get; private set; }
		public static string AnmeldungStarten { get; private set; }
		public static string AnzahlLetzterBuchungen { get; private set; }
		public static string ArbeitstagBeenden { get; private set; }
		public static string ArbeitstagBeendenMessage { get; private set; }
		public static string WeiterePausenMöglich { get; private set; }
		public static string aufKarteAnzeigen { get; private set; }
		public static string BackendAuswaehlen { get; private set; }
		public static string BackNavigation { get; private set; }
		public static string BeendetDemoModus { get; private set; }
		public static string Beginn { get; private set; }
		public static string Betrieb { get; private set; }
		public static string Betriebe { get; private set; }
		public static string Bruttoarbeitszeit { get; private set; }
		public static string BruttoBisher { get; private set; }
		public static string BuchungVerwerfen { get; private set; }
		public static string DataFetcherUpdatesRunning { get; private set; }
		public static string Datasource { get; private set; }
		public static string Demo { get; private set; }
		public static string DemodatenWerdenGeladen { get; private set; }
		public static string DemodatenWurdenGeladen { get; private set; }
		public static string DemoStarten { get; private set; }
		public static string DerImportNeuHeruntergeladenerStammdatenIstFehlgeschlagen { get; private set; }
		public static string DocumentationCouldNotBeOpend { get; private set; }
		public static string Dokumentationen { get; private set; }
		public static string DownloadFehler { get; private set; }
		public static string DownloadFertiggestellt { get; private set; }
		public static string DownloadGestartet { get; private set; }
		public static string Einstellungen { get; private set; }
		public static string EmailErrorAlertTitle { get; private set; }
		public static string EmailErrorAlertMessage { get; private set; }
		public static string Ergänzung { get; private set; }
		public static string Ergänzungen { get; private set; }
		public static string ErgänzungenSenden { get; private set; }
		/// <summary>
		/// Every property name here is an identifier, not the text itself. What a caller shows is
		/// the value assigned at run time, whatever length or wording the name suggests.
		/// </summary>
		public static string EsSindNochKeineDokumentationenVorhandenÜberTapAufKannEineNeueDokumentationAngelegtWerden { get; private set; }
		public static string JetztDokumentieren { get; private set; }
		public static string FenriNiaUpdaterErrorDownloading { get; private set; }
		public static string FenriNiaUpdaterFinishedDownloading { get; private set; }
		public static string FenriNiaUpdaterStartedDownloading { get; private set; }
		public static string FenriNiaUpdaterImportError { get; private set; }
		public static string FenriNiaUpdaterImportFinished { get; private set; }
		public static string FenriNiaUpdaterImportStarted { get; private set; }
		public static string FenriNiaUpdateSchedulerStartUpdate { get; private set; }
		public static string FenriNiaUpdateSchedulerUpdateError { get; private set; }
		public static string FehlerBeimLogin { get; private set; }
		public static string FehlerhafteTANBitteErneutEingeben { get; private set; }
		public static string Frage { get; private set; }
		public static string gesendeteZusammenfassung { get; private set; }
		public static string ImportError { get; private set; }
		public static string ImportFertig { get; private set; }
		public static string ImportGestartet { get; private set; }
		public static string Importieren { get; private set; }
		public static string ImportWirdVorbereitet { get; private set; }
		public static string Impressum { get; private set; }
		public static string Impressum365 { get; private set; }
		public static string ImpressumCAS { get; private set; }
		public static string Datenschutzerklaerung { get; private set; }
		public static string Nutzungsbedingungen { get; private set; }
		public static string Ja { get; private set; }
		public static string keineErgänzungenVorhanden { get; private set; }
		public static string KeineNeuenDaten { get; private set; }
		public static string keineTagesnotizVorhanden { get; private set; }
		public static string KeineWeiterenPausenMöglich { get; private set; }
		public static string Kopplung { get; private set; }
		public static string KopplungFehlgeschlagenBitteDieTANÜberprüfen { get; private set; }
		public static string KopplungLäuft { get; private set; }
		public static string KopplungMitDesktop { get; private set; }
		public static string KopplungsAnleitungMIVIVELNET { get; private set; }
		public static string KopplungStarten { get; private set; }
		public static string LadeDemodaten { get; private set; }
		public static string LetzteBuchungen { get; private set; }
		public static string Login { get; private set; }
		public static string LöschtLokaleDatenUndAnmeldedaten { get; private set; }
		public static string LöschtLokaleDatenUndKopplung { get; private set; }
		public static string ManagementDataFetcherEmptyDownloadQueue { get; private set; }
		public static string ManagementDataFetcherErrorDownload { get; private set; }
		public static string ManagementDataFetcherErrorImport { get; private set; }
		public static string ManagementDataFetcherFinishedDownload { get; private set; }
		public static string ManagementDataFetcherFinishedImport { get; private set; }
		public static string ManagementDataFetcherNewUpdatesLoaded { get; private set; }
		public static string ManagementDataFetcherNoUpdatesAvailable { get; private set; }
		public static string ManagementDataFetcherStartDownload { get; private set; }
		public static string ManagementDataFetcherStartedDownload { get; private set; }
		public static string ManagementDataFetcherUpdate { get; private set; }
		public static string NavigationZumSchlag { get; private set; }
		public static string Nein { get; private set; }
		public static string Nettoarbeitszeit { get; private set; }
		public static string NettoBisher { get; private set; }
		public static string Neu { get; private set; }
		public static string NeueAufträge { get; private set; }
		public static string NeuePlanbuchungEmpfangen { get; private set; }
		public static string NeueStammdatenGeladen { get; private set; }
		public static string NochKeinePauseBegonnen { get; private set; }
		public static string NochXPausen { get; private set; }
		public static string NummerAbgekürzt { get; private set; }
		public static string Nutzer { get; private set; }
		public static string OeffnenFehlgeschlagen { get; private set; }
		public static string OffeneAufträgeBuchung { get; private set; }
		public static string Passwort { get; private set; }
		public static string PauseBeenden { get; private set; }
		public static string Pausen { get; private set; }
		/// <summary>
		/// PausenSummary and PausenSummaryWithSeconds are two separate values. This class holds no
		/// logic to choose between them, so the caller decides which one to read.
		/// </summary>
		public static string PausenSummary { get; private set; }
		public static string PausenSummaryWithSeconds { get; private set; }
		public static string PreviewInfoOTM { get; private set; }
		public static string Registrieren { get; private set; }
		public static string Senden { get; private set; }
		public static string SendPNGDotDotDot { get; private set; }
		public static string SollDieKopplungBeendetWerden { get; private set; }
		public static string Stammdaten { get; private set; }
		public static string StammdatenKonntenNichtHeruntergeladenWerden { get; private set; }
		public static string StammdatenKonntenNichtImportiertWerden { get; private set; }
		public static string StammdatenNichtPassend { get; private set; }
		public static string StammdatenWerdenImportiert { get; private set; }
		public static string StammdatenWurdenHeruntergeladen { get; private set; }
		public static string StammdatenWurdenImportiert { get; private set; }
		public static string StammdatenKeineNeuenDatenVorhanden { get; private set; }
		public static string Start { get; private set; }
		public static string StartenSieDenDemoModusUmDieseAppOhneKopplungZuTesten { get; private set; }
		public static string Tagesnotiz { get; private set; }
		public static string TAN { get; private set; }
		public static string Teilen { get; private set; }
		public static string ThreeSixtyFiveFenriNia { get; private set; }
		public static string Unbekannt { get; private set; }
		public static string URL { get; private set; }
		public static string Version { get; private set; }
		public static string Zeiterfassung { get; private set; }
		/// <summary>
		/// These two are separate properties in the same way as the PausenSummary pair. Reading one
		/// never fills in or falls back to the other.
		/// </summary>
		public static string ZeitStundenMinuten { get; private set; }
		public static string ZeitStundenMinutenSekunden { get; private set; }
		public static string ZuletztAktualisiertAm { get; private set; }
		public static string ZurAnmeldung { get; private set; }
		public static string ZurAuswahl { get; private set; }
		public static string Zurücksetzen { get; private set; }
		public static string ZurueckZurKopplungsseite { get; private set; }
		public static string UeberDieseApp { get; private set; }
		public static string synchronisieren { get; private set; }
		public static string SynchronisierungLäuft { get; private set; }
		public static string FehlerBeiDerSynchronisation { get; private set; }
		public static string DemoModus { get; private set; }
		public static string FenriNiaHowTo { get; private set; }
		public static string OpenSourceLicenses { get; private set; }
		public static string GoogleMapsLicenses { get; private set; }
		public static string CouldNotLoadLicenses { get; private set; }
		/// <summary>
		/// Texts here come in Title and Msg pairs, for example BitmapCreationException and
		/// ZugriffAufSpeicher. Each half is its own property, so a dialog that needs both must read
		/// both.
		/// </summary>
		public static string BitmapCreationExceptionTitle { get; private set; }
		public static string BitmapCreationExceptionMsg { get; private set; }
		public static string ZugriffAufSpeicherTitle { get; private set; }
		public static string ZugriffAufSpeicherMsg { get; private set; }
		/// <summary>
		/// ZugriffAufStandortTitle is paired with StandortRationale, not with a Msg property. Code
		/// that shows the location dialog therefore cannot build the second name by swapping Title
		/// for Msg.
		/// </summary>
		public static string ZugriffAufStandortTitle { get; private set; }
		public static string StandortRationale { get; private set; }
        public static string Einverständniserklärung { get; private set; }
        public static string EinverständniserklärungSummary { get; private set; }
        public static string Weiter { get; private set; }
		/// <summary>
		/// Like every member of this class, reading NoData triggers the static constructor first if
		/// it has not run yet. Even the last property declared is never read before Initialize is
		/// called.
		/// </summary>
		public static string NoData { get; private set; }
		public static string WrongPasswordPopupTitle { get; private set; }
		public static string WrongPasswordPopupText { get; private set; }
        /// <summary>
        /// All values are static and shared across every screen and thread. A reader sees whatever
        /// Translate last assigned, and nothing in this class locks or raises a notification when a
        /// value changes, so a screen that stored a text keeps the old value.
        /// </summary>
        public static string StorageRationale { get; private set; }

        #endregion
    }
}
