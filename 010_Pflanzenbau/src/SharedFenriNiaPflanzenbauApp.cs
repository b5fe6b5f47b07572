/*
 * Sets up the app variant tied to the networked field-record backend. The constructor installs
 * analytics, hooks catalog reset handling and registers the master-data fixups and documentation
 * plugins. Init starts the user informer, and Enter adds the resource screen, preloads seeds and
 * logs usage events. GetFenriNiaConfiguration loads translations and builds the endpoint paths and
 * converters used by the backend, the catalog updaters and the test-user check.
 * SetupAfterDataCenter runs the migration and gives the backend a factory for the open-tasks
 * updater.
 */
#pragma warning disable 162

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrabeTia;
using BrabeTia.IssueReporting;
using ManagementBase;
using Pflanzenbau;
using Pflanzenbau.Backend;
using Pflanzenbau.Backends;
using Pflanzenbau.DocumentationPlugins;
using Pflanzenbau.Data;
using ManagementBase.Backends;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Pflanzenbau.Analytics;
using Pflanzenbau.AppReview;
using Pflanzenbau.UserInformation;

namespace Pflanzenbau
{
    /// <summary>
    /// App entry for the FenriNia field-record variant; the constructor wires analytics, catalog
    /// reset handling, master-data fixups and documentation plugins before anything else runs.
    /// </summary>
    public class SharedFenriNiaPflanzenbauApp : SharedPflanzenbauApp
    {
        private static readonly string appstoreKey =
            "ios=<appstore-ios-app-secret>;android=<appstore-android-app-secret>";

        private static readonly string inhouseKey =
            "ios=<inhouse-ios-app-secret>;android=<inhouse-android-app-secret>";
        
        /// <summary>
        /// Supplied by the constructor caller; Init asks it for an informer matching the test-user
        /// state.
        /// </summary>
        private UserInformerFactoryBase informerFactory;
        /// <summary>
        /// Shared by every open-tasks updater built by CreateFenriniaPlanbuchungsUpdater.
        /// </summary>
        private PlannedDocumentationNotification plannedDocumentationNotification = new PlannedDocumentationNotification(new User());

        /// <summary>
        /// Builds issue tracking from the two key strings with the given default value and uses the
        /// standard informer factory.
        /// </summary>
        public SharedFenriNiaPflanzenbauApp(bool issueTrackingDefaultValue = true) : this(
            CreateIssueTracking(appstoreKey, inhouseKey, null,  issueTrackingDefaultValue),
            new UserInformerFactory()
        )
        {
        }

        public SharedFenriNiaPflanzenbauApp(IssueTracking tracking, UserInformerFactoryBase informerFactory) : base(
            tracking)
        {
            this.informerFactory = informerFactory;
            // Analytics is set here so it already exists when Enter calls its Init.
            InitFirebase();
            KatalogDaten.Init();
            // The id fixup is registered before the group extension, so when the extensions run in
            // list order the top-level ids exist by the time groups are looked up.
            DataRetriever.Extensions.Add(new MissingMittelNodeIdtxStammdatenExtension());
            DataRetriever.Extensions.Add(new MissingMittelGroupStammdatenExtension());
            DokumentationsForm.Plugins.Add(new BuildFlatMittelListPlugin());
            DokumentationsForm.Plugins.Add(new AddNewMittelWithinDocumentationPlugin());
        }

        public override void Init()
        {
            informerFactory.Create(IsTestUser()).Start();
        }

        private void InitFirebase()
        {
            SharedApp.Analytics = new FenriniaFirebaseAnalytics();
        }

        public override void Enter()
        {
            // Initialised first so the events logged further down have a ready analytics instance.
            SharedApp.Analytics.Init();
            base.Enter();

            // wenn man eingeloggt ist, füge zwischen "Betriebsmittel verwalten" und "Berichte" einen "Lagerbestand"-Vorgang ein
            ManagementBase.Backends.Backend backend = DataCenter.ActiveBackend;
            // The resource-management screen and the seed preload apply only to the FenriNia
            // backend or the test backend, not to the demo backend.
            if (backend is FenriNiaPflanzenbauBackend || backend is TestBackend)
            {
                // Index of the new screen in the menu; with the headline item shown it moves one
                // step down, e.g. 5 becomes 6.
                int position = 5;
                if (PflanzenbauFeature.ShowMenuHeadlineItem)
                {
                    position++;
                }

                SharedApp.Screen.Insert(position, new ManageRessourcesForm());
                PreloadSeedsInBackground();
            }

            FinishedDocumentations.Instance.Added += d =>
            {
                AppReviewManager.HandleReview();
            };
            
            // Records the field sort setting as "name" or "number".
            SharedApp.Analytics.LogEvent("app_settings", "sort_by",
                SchlagSortierung.Value == SchlagSortierung.Option.ByName ? "name" : "number");
            LogEventActiveUsage(true);
            
            MessageBus.OnEnterForeground += () => { LogEventActiveUsage(false); };
        }
        
        private void LogEventActiveUsage(bool initial)
        {
            // The first call from Enter sends initial=true, and later returns to the foreground
            // send false; productive is true only while the networked backend is active.
            SharedApp.Analytics.LogEvent("active_usage", new Dictionary<string, object>
            {
                ["initial"] = initial,
                ["productive"] = DataCenter.ActiveBackend as FenriNiaPflanzenbauBackend != null
            });
        }

        protected override List<ManagementBase.Backends.Backend> CreateProductionBackends()
        {
            return new List<ManagementBase.Backends.Backend>()
            {
                new FenriNiaPflanzenbauBackend(GetFenriNiaConfiguration()),
                new PflanzenbauDemoBackend(
                    OpenDocumentations,
                    ManagementDataDeserializer,
                    KarteiExtractor)
            };
        }

        protected override FinishedDocumentationCleaner CreateFinishedDocumentationCleaner()
        {
            return new FenriniaFinishedDocumentationCleaner();
        }

        public override bool IsTestUser()
        {
            // Any host other than the production URL, such as a staging host, marks the user as a
            // test user.
            return !FenriNiaHost.IsProductionUrl(
                GetFenriNiaConfiguration().Host
            );
        }

        public static FenriNiaPflanzenbauBackend.Configuration GetFenriNiaConfiguration()
        {
            // Translations are reloaded on each call, so every caller of this method also
            // refreshes the texts used by LanguageTranslation.
            AddFenriNiaTranslations();

            string host = FenriNiaHost.Value;
            return new FenriNiaPflanzenbauBackend.Configuration()
            {
                Host = host,
                StammdatenPath = "/cropmnp/v1.0/masterData",
                ConvertStammdaten = FenriNiaToStammdatenConverter.Convert,
                KarteiPath = "/cropmnp/v1.0/fieldcards",
                ConvertKartei = FenriNiaSchlagkarteiConverter.Convert,
                DokumentationsPath = "/cropmnp/v1.0/operations",
                ConvertDokumentation = DokumentationToFenriNiaConverter.Convert,
                CatalogPath = "/catalog/v1.0",
                SortenPath = "/seeds",
            };
        }

        static void AddFenriNiaTranslations()
        {
            string folder = "";
            // E.g. language code "fr" gives "Translations/fenriniatranslations_fr.json", with the
            // German file as fallback.
            var path = folder + "Translations/fenriniatranslations_" + Translate.CurrentLanguageCode + ".json";
            var defaultpath = folder + "Translations/fenriniatranslations_de.json";
            var json = ReadAsset(path);
            // "{}" is what ReadAsset returns when a file cannot be opened or read, so a missing
            // language file falls back to German; if that also fails, the dictionary ends up
            // empty.
            if (json == "{}")
            {
                json = ReadAsset(defaultpath);
            }

            var dictionary =
                JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            LanguageTranslation.SetTranslations(dictionary);
        }

        private static string ReadAsset(string file)
        {
            try
            {
                using var reader =
                    new System.IO.StreamReader(SharedApp.Context.Assets.Open(file));
                return reader.ReadToEnd();
            }
            catch
            {
                return "{}";
            }
        }

        protected override void SetupAfterDataCenter()
        {
            base.SetupAfterDataCenter();
            // The migration runs after the base setup has created the backends and before the
            // open-tasks updater factory is attached.
            new FenriNiaBackendMigrator(new ManagementBase.Migration.FenriNiaBackendVersionPersistence()).Upgrade();
            (DataCenter.Backends.FirstOrDefault(b => b is FenriNiaBackend) as FenriNiaBackend).CreateAdditionalUpdater =
                CreateFenriniaPlanbuchungsUpdater;
        }

        /// <summary>
        /// Downloads open tasks with "fromDate" as its query parameter and feeds them into the
        /// planned documentations under the name "Planbuchungen".
        /// </summary>
        private FenriNiaUpdater CreateFenriniaPlanbuchungsUpdater()
        {
            var downloader =
                (DataCenter.Backends.FirstOrDefault(b => b is FenriNiaBackend) as FenriNiaBackend).CreateDownloader(
                    GetFenriNiaConfiguration().Host +
                    "/cropmnp/v1.0/tasks/open",
                    "fromDate");
            return new FenriNiaPflanzenbauPlanbuchungsUpdater(Planbucher.PlannedDocumentations,
                plannedDocumentationNotification, "Planbuchungen", downloader);
        }

        private async void PreloadSeedsInBackground()
        {
            Report.PerformanceTiming(this, "start preloading seeds");
            // The list is read on a worker thread and the value discarded; the timings around it
            // measure how long that read takes.
            await Task.Run(() => KatalogDaten.Sorten.Content);
            Report.PerformanceTiming(this, "done preloading seeds");
        }
    }
}
