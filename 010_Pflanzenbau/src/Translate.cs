/*
 * Holds the user-facing strings as static read-only properties, one per text. The static
 * constructor captures the current culture's two-letter language code once and passes it to
 * Initialize. Every property is public to read but has a private setter, so only code inside
 * Translate, in any of its partial declarations, can assign values. Because the values are static,
 * one language applies to the whole process: every caller reads the same string, and reassigning a
 * property changes it for every later reader.
 */
using System.Globalization;

namespace Pflanzenbau
{
    public static partial class Translate
    {
        /// <summary>
        /// An explicit static constructor means the type is not marked beforefieldinit. It
        /// therefore runs exactly once, just before the first access to any static member of
        /// Translate, and not earlier. For example, the first read of Translate.Datum runs
        /// Initialize before Datum's value is returned. If Initialize throws, the runtime wraps the
        /// exception in a TypeInitializationException. Translate then stays unusable for the rest
        /// of the application domain, and every later member access throws again.
        /// </summary>
        static Translate()
        {
            // CurrentCulture belongs to whichever thread first touches Translate, so a background
            // thread with a different culture fixes the language for everyone.
            // TwoLetterISOLanguageName drops the region: de-DE and de-AT both give "de", and en-US
            // gives "en". The invariant culture gives "iv". Changing CurrentCulture after this
            // point does not re-run the constructor, so the language read here stays in effect
            // unless code inside Translate reassigns the properties.
            Initialize(CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Written with an expanded accessor block, but it is an ordinary auto-property like the
        /// rest. Outside callers can read the code that is in effect, but only members of Translate
        /// can set it.
        /// </summary>
        public static string CurrentLanguageCode
        {
            get;
            private set;
        }
        /// <summary>
        /// From here on, every text property is a string auto-property with a private setter. Until
        /// something inside Translate assigns it, its value is null, so a property that Initialize
        /// leaves unassigned reaches callers as null, not as an empty string.
        /// </summary>
        public static string Abgeschlossen { get; private set; }
        public static string AktuelleFrucht { get; private set; }
        public static string AktuelleSorte { get; private set; }
        public static string Alle { get; private set; }
        public static string Anlegen { get; private set; }
        public static string Arbeitszeit { get; private set; }
        /// <summary>
        /// The AlertTitle and AlertMessage properties are two independent values, and each needs
        /// its own assignment. Setting one does not fill in the other.
        /// </summary>
        public static string AuftragKopierenFehlgeschlagenAlertTitle { get; private set; }
        public static string AuftragKopierenFehlgeschlagenAlertMessage { get; private set; }
        public static string Aussaaten { get; private set; }
        public static string Auswählen { get; private set; }
        /// <summary>
        /// C# is case-sensitive, so Bearbeitet and bearbeitet are two separate properties with
        /// separate backing storage. Renaming one to match the other's casing would cause a
        /// duplicate-member compile error, and callers must pick the exact casing they mean.
        /// </summary>
        public static string Bearbeitet { get; private set; }
        /// <summary>
        /// Distinct from Bearbeitet above only by its lowercase first letter. It holds its own
        /// value and is assigned separately.
        /// </summary>
        public static string bearbeitet { get; private set; }
        public static string Bemerkung { get; private set; }
        public static string Bemerkungen { get; private set; }
        public static string BitteWählenSieEinenSchlagAus { get; private set; }
        public static string BitteWählenSieMindestensEinenSchlagAus { get; private set; }
        public static string BitteReduzierenSieDieGesamtmengeDesErnteguts { get; private set; }
        public static string BitteReduzierenSieDieGesamtmengeDesSaatguts { get; private set; }
        /// <summary>
        /// The trailing X is part of the member name as it stands. Nothing in this class processes
        /// the string; callers receive exactly what was assigned.
        /// </summary>
        public static string BitteReduzierenSieDieGesamtmengeDesVerbrauchsmittelsX { get; private set; }
        public static string BitteReduzierenSieDieMengeProHektarDesErnteguts { get; private set; }
        public static string BitteReduzierenSieDieMengeProHektarDesSaatguts { get; private set; }
        public static string BitteReduzierenSieDieMengeProHektarDesVerbrauchsmittelsX { get; private set; }
        public static string Ca { get; private set; }
        public static string IsoTaskDesignator { get; private set; }
        public static string Datum { get; private set; }
        public static string Dauer { get; private set; }
        public static string Details { get; private set; }
        public static string Direktwahl { get; private set; }
        public static string MenuDocumentationsOverview { get; private set; }
        public static string TmgToolName { get; private set; }
        public static string Düngungen { get; private set; }
        /// <summary>
        /// Lowercase property names such as this one are legal C# identifiers and follow the same
        /// private-setter pattern as the capitalised ones.
        /// </summary>
        public static string eine { get; private set; }
        public static string Einheit { get; private set; }
        public static string Einsatzzeit { get; private set; }
        public static string EinSchlag { get; private set; }
        public static string Eintrag { get; private set; }
        public static string Einträge { get; private set; }
        public static string Ernte { get; private set; }
        public static string Erntegut { get; private set; }
        public static string Erntejahr { get; private set; }
        public static string ErsteStartzeit { get; private set; }
        public static string Fläche { get; private set; }
        public static string Frucht { get; private set; }
        public static string Frühjahr { get; private set; }
        public static string Fun { get; private set; }
        public static string Geplant { get; private set; }
        /// <summary>
        /// Gesamt and the following gesamt are, like Bearbeitet and bearbeitet, two separate
        /// properties that differ only in case.
        /// </summary>
        public static string Gesamt { get; private set; }
        /// <summary>
        /// Assigned and read independently of Gesamt. A caller that uses the wrong casing gets the
        /// other property's value, not an error.
        /// </summary>
        public static string gesamt { get; private set; }
        public static string ha { get; private set; }
        public static string Her { get; private set; }
        public static string Herbst { get; private set; }
        public static string In { get; private set; }
        public static string InDerNähe { get; private set; }
        public static string K { get; private set; }
        public static string Karte { get; private set; }
        public static string Kartei { get; private set; }
        public static string Karteikarte { get; private set; }
        public static string KeinSchlagGewählt { get; private set; }
        public static string KeineSchlägeGewählt { get; private set; }
        public static string KeineSchlägeImUmkreisGefunden { get; private set; }
        public static string KeineSchlagkarteiDatenVorhanden { get; private set; }
        public static string KopplungHergestellt { get; private set; }
        public static string KostenProHa { get; private set; }
        public static string LetzteStoppzeit { get; private set; }
        public static string LoginErfolgreich { get; private set; }
        public static string IsoMaschineItemNoCounterValues { get; private set; }
        public static string Maschine { get; private set; }
        public static string CreateMachine { get; private set; }
        public static string Maschinen { get; private set; }
        public static string Maschinenparameter { get; private set; }
        public static string Menge { get; private set; }
        public static string Mg { get; private set; }
        public static string Mittel { get; private set; }
        public static string N { get; private set; }
        public static string nachName { get; private set; }
        public static string nachNummer { get; private set; }
        public static string Name { get; private set; }
        public static string NeueDokumentation { get; private set; }
        public static string NochKeinSchlagAusgewählt { get; private set; }
        public static string NochKeineSchlägeAusgewählt { get; private set; }
        public static string NonIsoMaschineItemNoCounterValues { get; private set; }
        public static string Nr { get; private set; }
        public static string Nummer { get; private set; }
        /// <summary>
        /// Lowercase start, like eine and weitere. The name is used exactly as declared, and
        /// callers reference it with the same casing.
        /// </summary>
        public static string ohneFrucht { get; private set; }
        public static string P { get; private set; }
        public static string Personen { get; private set; }
        public static string Pflanzenschutz { get; private set; }
        public static string proHa { get; private set; }
        public static string Saatgut { get; private set; }
        public static string Schlagauswahl { get; private set; }
        public static string Schlag { get; private set; }
        public static string Schläge { get; private set; }
        public static string Schlagkartei { get; private set; }
        public static string Sorte { get; private set; }
        public static string Sortierung { get; private set; }
        public static string StammdatenWerdenHeruntergeladen { get; private set; }
        public static string Tätigkeit { get; private set; }
        public static string TätigkeitAuswählen { get; private set; }
        public static string Tätigkeiten { get; private set; }
        public static string Unbekannt { get; private set; }
        public static string UnscharfeAuswahl { get; private set; }
        public static string Verbrauchsmittel { get; private set; }
        public static string Vorfrüchte { get; private set; }
        public static string WarteAufStammdaten { get; private set; }
        public static string weitere { get; private set; }
        public static string WeiterWeg { get; private set; }
        public static string Zeitraum { get; private set; }
        public static string WeatherForecast { get; private set; }
        public static string SchlagkarteiNochNichtGeladen { get; private set; }
        public static string ZuVielErntegutAngegeben { get; private set; }
        public static string ZuVielSaatgutAngegeben { get; private set; }
        public static string ZuVielVerbrauchsmittelAngegeben { get; private set; }
        public static string Duengemittel { get; private set; }
        public static string Pflanzenschutzmittel { get; private set; }
        public static string Dauerkultur { get; private set; }
        public static string DokumentationWurdeAktualisiert { get; private set; }
        public static string NeueStammdatenHabenDieAktuellGeoeffneteDokumentationVeraendert { get; private set; }
        public static string Schlaggruppen { get; private set; }
        public static string S { get; private set; }
        public static string B { get; private set; }
        public static string Anzahl { get; private set; }
        public static string Optional { get; private set; }
        public static string Pflichtfelder { get; private set; }
        public static string EingabenVerwerfen { get; private set; }
        public static string EingabenWirklichVerwerfen { get; private set; }
        public static string EingabenUnvollständig { get; private set; }
        public static string unausgefülltePflichtfelder { get; private set; }
        public static string MittelAnlegen { get; private set; }
        public static string MittelName { get; private set; }
        public static string MittelEinheit { get; private set; }
        public static string SchlagAnlegen { get; private set; }
        public static string SchlagName { get; private set; }
        /// <summary>
        /// The X in this name stays as it is. Any formatting of the returned string would happen at
        /// the call site, since the getter only returns the stored value.
        /// </summary>
        public static string EinSchlagMitDemNamenXExistiertBereits { get; private set; }
        public static string SorteAnlegen { get; private set; }
        public static string SorteName { get; private set; }
        public static string SorteNummer { get; private set; }
        public static string SorteEinheit { get; private set; }
        public static string UngültigeEingabe { get; private set; }
        public static string EineSorteMitDemNamenXExistiertBereits { get; private set; }
        public static string BetriebAnlegen { get; private set; }
        public static string BetriebName { get; private set; }
        public static string BetriebStraße { get; private set; }
        public static string BetriebPLZ { get; private set; }
        public static string BetriebStadt { get; private set; }
        public static string PersonAnlegen { get; private set; }
        public static string PersonNachname { get; private set; }
        public static string PersonVorname { get; private set; }
        public static string PersonTelefon { get; private set; }
        public static string PersonEmail { get; private set; }
        public static string TKG { get; private set; }
        public static string KoernerJeQm { get; private set; }
        public static string Keimfaehigkeit { get; private set; }
        public static string KoeJeQm { get; private set; }
        public static string NeuesMittelmussNochAktiviertWerden { get; private set; }
        public static string NeueSorteMussNochAktiviertWerden { get; private set; }
        public static string DokuNeueStammdatenVersenden { get; private set; }
        public static string OrganischeMittelHint { get; private set; }
        public static string MineralischeMittelHint { get; private set; }
        public static string PflanzenschutzmittelHint { get; private set; }
        public static string SortenHint { get; private set; }
        public static string KeinSchlagkarteieintragVorhanden { get; private set; }
        public static string TätigkeitAnlegen { get; private set; }
        public static string TätigkeitName { get; private set; }
        public static string BluetoothBeacons { get; private set; }
        public static string manuellesUpdate { get; private set; }
        public static string letzteSynchronisation { get; private set; }
        public static string synchronisieren { get; private set; }
        public static string SynchronisierungLäuft { get; private set; }
        public static string FehlerBeiDerSynchronisation { get; private set; }
        public static string Buchungsvorschläge { get; private set; }
        /// <summary>
        /// Like every member here, this is a plain string property. Nothing in the getter reads the
        /// culture again, so its value depends only on what was assigned for the language passed to
        /// Initialize.
        /// </summary>
        public static string Währungszeichen { get; private set; }
        public static string DownloadingDotDotDot { get; private set; }
        public static string Filter { get; private set; }
        public static string AnderenAuftragStoppenDialogTitle { get; private set; }
        public static string AnderenAuftragStoppenDialogMsgCWI { get; private set; }
        public static string Timer { get; private set; }
        /// <summary>
        /// MachineNichtGefunden and MachinenNichtGefunden are separate members. A one-letter
        /// difference in the name selects a different string.
        /// </summary>
        public static string MachineNichtGefunden { get; private set; }
        public static string MachinenNichtGefunden { get; private set; }
        public static string DerBluetoothBeaconDerMaschineKonnteNichtGefundenWerden { get; private set; }
        public static string DieBluetoothBeaconsDerMaschinenKonnteNichtGefundenWerden { get; private set; }
        public static string TrotzdemStarten { get; private set; }
        public static string BeaconGefunden { get; private set; }
        public static string BeaconsGefunden { get; private set; }
        public static string EinigeMaschinenWurdenVorausgewählt { get; private set; }
        public static string EineMaschineWurdeVorausgewählt { get; private set; }
        public static string BluetoothZuordnungBearbeiten { get; private set; }
        public static string WarteAufBluetooth { get; private set; }
        public static string keinBeacon { get; private set; }
        public static string InDerNäheGefunden { get; private set; }
        public static string Andere { get; private set; }
        public static string BeaconIstBereitsVergeben { get; private set; }
        public static string BisherigeZuweisungMitXAufheben { get; private set; }
        public static string AktuellerSchlag { get; private set; }
        public static string AngeschlosseneMaschinen { get; private set; }
        public static string AndereMaschinen { get; private set; }
        public static string FruchtKeine { get; private set; }
        public static string FruchtKeineFrucht { get; private set; }
        public static string AnTerminalVerschieben { get; private set; }
        public static string VonTerminalImportieren { get; private set; }
        public static string KeinUsbStickAngeschlossen { get; private set; }
        public static string BittePassendenUsbStickAnschließen { get; private set; }
        public static string FehlerBeimVerschiebenDerDokumentation { get; private set; }
        public static string BeimVerschiebenFehlerAufgetreten { get; private set; }
        public static string BitteStellenSieSicherUsbStickBeschreibbar { get; private set; }
        public static string AuftragKonnteNichtVerschobenWerden { get; private set; }
        public static string Schreibfehler { get; private set; }
        public static string ErfolgreichVerschoben { get; private set; }
        public static string AuftragErfolgreichVerschoben { get; private set; }
        public static string SchließenSieZumWeiterarbeitenTerminalAn { get; private set; }
        public static string KeineDatenAufUsbStick { get; private set; }
        public static string AufUsbStickKeineTerminaldaten { get; private set; }
        public static string Importfehler { get; private set; }
        public static string BeimImportierenFehlerAufgetreten { get; private set; }
        /// <summary>
        /// Member names may contain non-ASCII letters such as ü, ß, ä and ö, because C# identifiers
        /// accept Unicode letters. Call sites must spell them identically.
        /// </summary>
        public static string MüllerTerminal { get; private set; }
        public static string S10Terminal { get; private set; }
        public static string IsoXmlBackendStart { get; private set; }
        public static string IsoXmlBackendFinished { get; private set; }
        public static string IsoXmlBackendManagementDataStashDataAllgemeines { get; private set; }
        public static string IsoXmlBackendLoadXML { get; private set; }
        public static string IsoXmlBackendSettingsTitle { get; private set; }
        public static string IsoXmlBackendSettingsTitleImport { get; private set; }
        public static string IsoXmlExportLicenceExpiredAlertTitle { get; private set; }
        public static string IsoXmlExportLicenceExpiredAlertMessage { get; private set; }
        public static string CouldNotFinishTaskMessage { get; private set; }
        public static string CouldNotFinishTaskTitle { get; private set; }
        public static string PflanzenbauToolSendXml { get; private set; }
        public static string PflanzenbauToolInitError { get; private set; }
        public static string PflanzenbauToolMessage { get; private set; }
        public static string PflanzenbauToolNoFileTitle { get; private set; }
        public static string PflanzenbauToolNoFileMessage { get; private set; }
        public static string PflanzenbauToolExportErrorTitle { get; private set; }
        public static string PflanzenbauToolStopDocumentation { get; private set; }
        public static string PflanzenbauToolNoDocumentationDuringXmlExport { get; private set; }
        public static string PflanzenbauToolTCBasicLicenceExpiredAlertTitle { get; private set; }
        public static string PflanzenbauToolTCBasicLicenceExpiredAlertMessage { get; private set; }
        public static string SettingsFormDataSource { get; private set; }
        public static string SettingsFormResetDataSource { get; private set; }
        public static string SettingsFormSelectDataSource { get; private set; }
        public static string UpdatingWeatherForecast { get; private set; }
        /// <summary>
        /// The identifier is used exactly as declared. Renaming it means updating every call site
        /// and every assignment inside Translate together.
        /// </summary>
        public static string WeatherForeacastLocalizationError { get; private set; }
        public static string WeatherForecastNetworkError { get; private set; }
        public static string MeteogramHostLookupError { get; private set; }
        public static string MeteogramAuthenticationError { get; private set; }
        public static string MeteogramBadUrl { get; private set; }
        public static string MeteogramRequestError { get; private set; }
        public static string CurrentRainProbability { get; private set; }
        public static string WeeklyWeatherForecast { get; private set; }
        public static string UserLocalizationMissing { get; private set; }
        public static string NoDetailedLocationInformationFound { get; private set; }
        public static string LocationAndNetworkMissing { get; private set; }
        public static string WetterstandortFixieren { get; private set; }
        public static string ELLEDORFillAssist { get; private set; }
        public static string Fassgrösse { get; private set; }
        public static string Liter { get; private set; }
        public static string AuswahlAnmischfläche { get; private set; }
        public static string Mittelbedarf { get; private set; }
        public static string Fehler { get; private set; }
        public static string KeinTrägermittelGefunden { get; private set; }
        public static string MarkierteSchlägeAbschließen { get; private set; }
        public static string TeilflächenAbschließen { get; private set; }
        public static string EineFüllungBenötigt { get; private set; }
        public static string FüllungenBenötigt { get; private set; }
        public static string ElledorBearbeitet { get; private set; }
        public static string ElledorFertig { get; private set; }
        public static string Befüllen { get; private set; }
        public static string Anmischfläche { get; private set; }
        public static string Restmenge { get; private set; }
        public static string Fassfüllung { get; private set; }
        public static string Gesamtfüllstand { get; private set; }
        public static string Mittelmenge { get; private set; }
        public static string Füllen { get; private set; }
        public static string NichtAlleMittelGefüllt { get; private set; }
        public static string TeilflächenFertigstellen { get; private set; }
        public static string Rest { get; private set; }
        public static string Füllungen { get; private set; }
        public static string SchlägeWählen { get; private set; }
        public static string SchlägeAbschließen { get; private set; }
        public static string SchlägeBearbeitet { get; private set; }
        public static string EingabeDerBearbeitetenFlächen { get; private set; }
        public static string KonntenSieAlleGewählten { get; private set; }
        public static string SchlägeFertigStellen { get; private set; }
        public static string KonntenSieAlleGewähltenSchlägeFertigstellen { get; private set; }
        public static string JaFertig { get; private set; }
        public static string NeinRestflächeAngeben { get; private set; }
        public static string Fertiggestellt { get; private set; }
        public static string PerOpenDataInterfaceAnTerminalVerschieben { get; private set; }
        public static string NichtVerbunden { get; private set; }
        public static string BitteVerbindenSieSichMitDemTerminalInDenEinstellungen { get; private set; }
        public static string MuellerElektronikOpenDataInterface { get; private set; }
        public static string HostIP { get; private set; }
        public static string IPAdresseKannNichtErmitteltWerden { get; private set; }
        public static string BitteGebenSieDieIPAdresseDesTerminalsManuellEin { get; private set; }
        public static string MitTerminalVerbinden { get; private set; }
        /// <summary>
        /// Very long names are ordinary identifiers. Their length has no runtime cost, since each
        /// is still a single static property.
        /// </summary>
        public static string BitteUeberprüfenSieDieBluetoothVerbindungZumTerminalUndStellenSieSicherDassDieIPAdresseKorrektEingetragenWurde { get; private set; }
        public static string PositionEmpfangen { get; private set; }
        public static string PositionsempfangStoppen { get; private set; }
        public static string Position { get; private set; }
        public static string VorhandeneBuchungenSenden { get; private set; }
        public static string KeineAuftraegeVorhanden { get; private set; }
        public static string EsSindKeineAufträgenZumUebertragenAnDasTerminalVorhanden { get; private set; }
        public static string Ausgabe { get; private set; }
        public static string IPUeberprüfen { get; private set; }
        public static string BitteDasFormatDerIPAdresseUeberprüfen { get; private set; }
        public static string AuftragVerschoben { get; private set; }
        public static string DerAuftragWurdeAnsTerminalVerschoben { get; private set; }
        public static string Terminals { get; private set; }
        public static string MuellerODI { get; private set; }
        public static string AuftragFreigegeben { get; private set; }
        public static string AuftragKannHeruntergeladenWerden { get; private set; }
        public static string EsDürfenKeineDokumentationenOhneSchlagAnsTerminalVersendetWerden { get; private set; }
        public static string BluetoothIstAus { get; private set; }
        public static string AktivierenSieBluetoothTetheringInEinstellungen { get; private set; }
        public static string TetheringEinstellungenOeffnen { get; private set; }
        public static string KopplungMitTerminalFehlt { get; private set; }
        public static string KoppelnSieDasTerminalMitAndroidGeraet { get; private set; }
        public static string VerbindungFehlgeschlagen { get; private set; }
        public static string UeberpruefenSieKopplungAufTerminal { get; private set; }
        public static string MehrAlsEinSchlagGewaehlt { get; private set; }
        public static string MehrAlsEinSchlagNichtErlaubt { get; private set; }
        #region Now start controls
        /// <summary>
        /// This property and the four after it follow the same private-setter pattern as the rest.
        /// Being inside the region changes nothing about how they are initialised or read.
        /// </summary>
        public static string GpsSchlagerkennung { get; private set; }
        public static string SchlagHinzufügen { get; private set; }
        public static string AuftragAnhalten { get; private set; }
        public static string NeueDokumentationStarten { get; private set; }
        public static string AutomatischeSchlagerkennung { get; private set; }
        #endregion

        /// <summary>
        /// Members resume outside the region with the same rules. The BeendenMsg and BeendenTitle
        /// pair, like the WechselnDerDatenquelle pair below, are independent values that must each
        /// be assigned.
        /// </summary>
        public static string AuftragBeendenMsg { get; private set; }
        public static string AuftragBeendenTitle { get; private set; }
        /// <summary>
        /// The Msg and Title spellings of this pair differ in casing between the two names (Der and
        /// der). Callers must use each name exactly as declared.
        /// </summary>
        public static string WechselnDerDatenquelleMsg { get; private set; }
        public static string WechselnderDatenquelleTitle { get; private set; }
        public static string Arbeitsstatus { get; private set; }
        public static string fertigeSchlaege { get; private set; }
        public static string unfertigeSchlaege { get; private set; }
        public static string Aussaat { get; private set; }
        public static string keineAussaat { get; private set; }
        public static string Analyse { get; private set; }
        public static string Produkt { get; private set; }
        public static string KeineProdukte { get; private set; }
        /// <summary>
        /// Names beginning with X are used as declared. The getter returns the stored string
        /// unchanged, without substituting any value.
        /// </summary>
        public static string XMonate { get; private set; }
        public static string XTage { get; private set; }
        /// <summary>
        /// Von and Bis are two independent properties. Nothing here ties their values together or
        /// checks that both are set.
        /// </summary>
        public static string Von { get; private set; }
        public static string Bis { get; private set; }
        public static string Duengesaldo { get; private set; }
        public static string Naehrstoff { get; private set; }
        public static string Fruechte { get; private set; }
        public static string ZuIhrerAuswahlLiegenKeineNaehrstoffgabenVor { get; private set; }
        /// <summary>
        /// The identifier keeps its declared spelling. Any change must be made at every reference
        /// and assignment at the same time.
        /// </summary>
        public static string Durschnittsmenge { get; private set; }
        public static string Verwalten { get; private set; }
        /// <summary>
        /// Last property before the second region. Like all the others, it is null until assigned
        /// inside Translate.
        /// </summary>
        public static string FrüchteSorten { get; private set; }

        #region Changelogin

        /// <summary>
        /// This region also only groups declarations. Its four properties are initialised through
        /// the same path as every other member, by code inside Translate running after the static
        /// constructor starts.
        /// </summary>
        public static string ChangePasswordHintText { get; private set; }
        public static string ChangePasswordApplyText { get; private set; }
        public static string PasswordAppliedPopupTitle { get; private set; }
        /// <summary>
        /// Last member of this declaration. Because the class is partial, further members may be
        /// declared elsewhere in Translate. They share the same static state and the same single
        /// run of the static constructor.
        /// </summary>
        public static string PasswordAppliedPopupText { get; private set; }
        #endregion

    }
}
