using System;
using System.Net;
using System.Threading.Tasks;
using BrabeTia;
using BrabeTia.InputForm;
using BrabeTia.IssueReporting;
using ManagementBase;
using ManagementBase.Backends;
using ManagementBase.Data;
using PerpetualEngine.Storage;
using Pflanzenbau.Backends;

namespace Pflanzenbau.Backend
{
    public class FenriNiaPflanzenbauBackend : FenriNiaBackend
    {
        /// <summary>
        /// Settings group named "FenriNiaBackend"; it also backs the test-server credentials of the
        /// connection group.
        /// </summary>
        public SimpleStorage Storage;
        readonly string accountName = PasswordStore.AppID + ".365";
        FenriNiaCredentials credentials;
        /// <summary>
        /// Created on first access and cached, so every publisher, downloader and group shares one
        /// credentials object.
        /// </summary>
        public FenriNiaCredentials Credentials => credentials ?? (credentials = new FenriNiaCredentials(accountName));
        public Configuration Config;
        /// <summary>
        /// Receives the updater array in CreateUpdaters and is passed to the publishers and the
        /// scheduler.
        /// </summary>
        FenriNiaConnectionInformation connectionInformation = new FenriNiaConnectionInformation();
        /// <summary>
        /// Guards the Stammdaten message bus handlers against being registered again each time
        /// CreateUpdaters runs.
        /// </summary>
        bool stammdatenHandlersRegistered;


        public FenriNiaPflanzenbauBackend(Configuration configuration)
        {
            Storage = SimpleStorage.EditGroup("FenriNiaBackend");
            Config = configuration;
            CheckCredentials();
        }

        public override ContentPublisher CreatePublisher()
        {
            return new FenriNiaContentPublisher(connectionInformation, Credentials, Config.DokumentationsUri, UserAgent, Config.ConvertDokumentation);
        }

        public override ContentPublisher CreateStammdatenPublisher()
        {
            return new RessourceActivator(connectionInformation, Credentials, Config.CatalogUri, UserAgent);
        }

        public override void StartRecurringUpdates()
        {            
            Report.NetworkCommunication(this, $"starting recurring updates on 365 backends");
            UpdateScheduler.Start();
        }

        public override GroupItem CreateConnectionGroup()
        {
            return new FenriNiaConnectionGroup(this);
        }

        public override GroupItem CreateHowtoGroup()
        {
            var group = new GroupItem("");
            group.Add(new StyledHtmlItem($"<div style=\"margin-top:20px;margin-left:-10px;white-space: nowrap;\"><img src=\"menu_symbol.svg\" height=\"{40}\" />&nbsp;&nbsp;<img src=\"menu_schriftzug.svg\" width=\"{160}\" height=\"{40}\" /></div>" + ManagementBase.Translate.FenriNiaHowTo));
            return group;
        }

        public override bool IsAuthorized => Credentials.IsAuthorized;

        public override string Username => Credentials.Username;

        public override void Reset()
        {
            // The account is removed and the host returned to its default before the scheduler is
            // stopped and the base reset runs.
            Credentials.DeleteCredentials(accountName);
            FenriNiaHost.Reset();
            Config.Host = FenriNiaHost.DefaultValue;

            if (UpdateScheduler != null)
            {
                // Stopped and disposed, then set to null, so UpdateInProgress reports false until
                // InitUpdaters creates a new scheduler.
                UpdateScheduler.Stop(); 
                UpdateScheduler.Dispose();
                UpdateScheduler = null;
            }
            base.Reset();
        }

        /// <summary>
        /// False while no scheduler exists, e.g. before InitUpdaters or after Reset.
        /// </summary>
        public override bool UpdateInProgress => UpdateScheduler != null ? UpdateScheduler.UpdateRunning : false;

        public override void InitUpdaters(Kartei loadedKartei)
        {
            CreateUpdaters(loadedKartei);
        }

        public async Task<bool> TestCredentials(string username, string password)
        {
            // The check uses the current Config.Host, so the connection group sets the host before
            // calling this.
            var uri = Config.HeadUri;

            try
            {
                var request = WebRequest.Create(uri);
                // A HEAD request sends the credentials without downloading a body; a successful
                // response alone means the login is valid.
                request.Method = "HEAD";
                request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(username + ":" + password)));

                using var response = await request.GetResponseAsync();
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message + " after login on " + uri);
                return false;
            }
            return true;
        }

        public override void Authorize(string username, string password)
        {
            // Credentials are saved before Authorized runs, so code reacting to the authorization
            // already sees the new user name.
            SaveCredentials(username, password);
            Authorized();
        }

        public void SaveCredentials(string username, string password)
        {
            Credentials.SaveCredentials(username, password);
        }

        void CreateUpdaters(Kartei loadedKartei)
        {
            // Updater order: master data first, then the Kartei, then the optional extra updater,
            // then the catalog updaters.
            var fenriNiaUpdaterList = new System.Collections.Generic.List<FenriNiaUpdater> { CreateStammdatenUpdater(), CreateKarteiUpdater(loadedKartei) };
            if (CreateAdditionalUpdater != null)
            {
                fenriNiaUpdaterList.Add(CreateAdditionalUpdater());
            }
            fenriNiaUpdaterList.AddRange(KatalogDaten.CreateUpdaters(this));
            // The same updaters go to the connection information and to the new scheduler, each as
            // its own array copy.
            connectionInformation.Updaters = fenriNiaUpdaterList.ToArray();
            UpdateScheduler = new FenriNiaBackgroundAwareScheduler(connectionInformation, fenriNiaUpdaterList.ToArray());
        }

        FenriNiaUpdater CreateStammdatenUpdater()
        {
            var updater = new FenriNiaUpdater(
            id: "Stammdaten",
            downloader: CreateDownloader(Config.StammdatenUri, "changeDate"),
            convertToObject: (string json) => Config.ConvertStammdaten(json)
            );

            // The handlers are registered once; a later InitUpdaters (after a new login) reuses them.
            if (!stammdatenHandlersRegistered)
            {
            stammdatenHandlersRegistered = true;
            MessageBus.Register(
                new OperationStateChangedConfig()
                .IsImport()
                .IsFinished()
                .IsForId("Stammdaten")
                .Execute((Operation o) =>
                {
                    // A finished import puts the data into the shared stash, announces them and
                    // clears any earlier import error flag.
                    ManagementDataStash.Data = (o as ImportOperation).Data as ManagementDataBase;
                    NewStammdatenAvailable(ManagementDataStash.Data);
                    ManagementDataStash.ImportError = false;
                })
            );

            MessageBus.Register(
                new OperationStateChangedConfig()
                .IsImport()
                .IsError()
                .IsForId("Stammdaten")
                .Execute((Operation a) =>
                {
                    // A failed import only sets the flag; the previous data in the stash are kept.
                    ManagementDataStash.ImportError = true;
                })
            );
            }

            // With no master data in the stash, the updater is put back to its initial update.
            if (ManagementDataStash.Data == null)
            {
                updater.ResetToInitialUpdate();
            }
            return updater;
        }

        FenriNiaUpdater CreateKarteiUpdater(Kartei loadedKartei)
        {
            var updater = new FenriNiaUpdater(
            id: "Kartei",
            downloader: CreateDownloader(Config.KarteiUri, "fromDate"),
            convertToObject: Config.ConvertKartei
            );
            // Each downloaded update is cast to Kartei and handed to NewKarteiAvailable.
            updater.UpdateAvailable += (object update) => NewKarteiAvailable(update as Kartei);

            // Without a loaded Kartei, the updater is put back to its initial update.
            if (loadedKartei == null)
            {
                updater.ResetToInitialUpdate();
            }
            return updater;
        }

        public override FenriNiaDownloader CreateDownloader(string url, string urlSuffixForUpdate)
        {
            return new FenriNiaDownloader(Credentials, url, urlSuffixForUpdate, UserAgent);
        }

        public KatalogDownloader CreateKatalogDownloader(string url, string urlSuffixForUpdate)
        {
            return new KatalogDownloader(Credentials, url, urlSuffixForUpdate, UserAgent);
        }

        public async override System.Threading.Tasks.Task<string> Refresh()
        {
            return await UpdateScheduler.Refresh();
        }

        protected override KopplungsGroup CreateKopplungsGroup(IssueTracking issueTracking, IAnalytics analytics)
        {
            return new FenriNiaKopplungsGroup(this, issueTracking, analytics, Credentials);
        }

        public override string UserAgentPrefix
        {
            get
            {
                return "365Crop";
            }
        }

        /// <summary>
        /// On iOS, the first time this backend is created, the stored account credentials
        /// are deleted if no master data update has taken place yet.
        /// </summary>
        void CheckCredentials()
        {
            if (We.Are.iOS)
            {
                // The hasRunBefore flag makes this check run at most once per storage group.
                if (Storage.Get("hasRunBefore", false)) return;

                // A default DateTime means master data have never been updated.
                if (LastStammdatenUpdate == default(DateTime))
                {
                    Credentials.DeleteCredentials(accountName);
                }
                Storage.Put("hasRunBefore", true);
            }
        }

        public class Configuration
        {
            public string Host { get; set; }

            public string StammdatenPath { get; set; }
            /// <summary>
            /// Every URI is Host + path with no separator added, so paths must start with "/" and
            /// Host must not end with one; e.g. Host "h" and StammdatenPath "/s" give "h/s".
            /// </summary>
            public string StammdatenUri => Host + StammdatenPath;

            public string KarteiPath { get; set; }
            public string KarteiUri => Host + KarteiPath;

            public string DokumentationsPath { get; set; }
            public string DokumentationsUri => Host + DokumentationsPath;

            /// <summary>
            /// The login check endpoint is fixed relative to the host and is not configurable.
            /// </summary>
            public string HeadUri => Host + "/fmng/v1.0/head";

            public string CatalogPath { get; set; }
            public string CatalogUri => Host + CatalogPath;

            public string SortenPath { get; set; }
            /// <summary>
            /// Built on CatalogUri, not on Host; e.g. Host "h", CatalogPath "/c" and SortenPath
            /// "/v" give "h/c/v".
            /// </summary>
            public string SortenUri => CatalogUri + SortenPath;

            public Func<string, ManagementDataBase> ConvertStammdaten;

            public Func<string, Kartei> ConvertKartei;

            public Func<IPublishableItem, string> ConvertDokumentation;
        }
    }
}
