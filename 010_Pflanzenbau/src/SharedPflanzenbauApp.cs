using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.Geo;
using BrabeTia.Map;
using ManagementBase;
using ManagementBase.Data;
using ManagementBase.Backends;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Pflanzenbau.Data;
using BrabeTia.IssueReporting;
using BrabeTia.InputForm;
using Pflanzenbau.Dokumentation;
using Pflanzenbau.DocumentationPlugins;
using Pflanzenbau.Migration;
using ManagementBase.Migration;

namespace Pflanzenbau
{
    public class SharedPflanzenbauApp : SharedManagementApp
    {
        public new static SharedPflanzenbauApp Instance 
            => SharedManagementApp.Instance as SharedPflanzenbauApp;

        public static SchlagSortierung SchlagSortierung = new SchlagSortierung();

        Standort standort;

        public static QueuedStammdaten StammdatenQueue;
        protected OpenDocumentationsStore openDocumentationsStore;
        
        public DocumentationBuilder DocumentationBuilder = new DocumentationBuilder();

        public SharedPflanzenbauApp(IssueTracking issueTracking, OpenDocumentationsStore openDocumentationsStore = null) : base(issueTracking)
        {
            if (openDocumentationsStore == null)
            {
                this.openDocumentationsStore = new OpenDocumentationsStore();
            }
            else
            {
                this.openDocumentationsStore = openDocumentationsStore;
            }

            Planbucher = new PflanzenbauPlanbucher();
            
            MessageBus.OnNewStammdaten += ConfigureFeatures;
            ManagementDataStash.NewStammdatenCache = new NewPflanzenbauStammdatenCache();

            DokumentationsForm.Plugins.Clear();            
            
            
            DokumentationsForm.Plugins.Add(new HarvestTypeUnitInsertion());
            DokumentationsForm.Plugins.Add(new FilterFieldsWithSameFruitForHarvestDocumentation());
            DokumentationsForm.Plugins.Add(new SchlaggruppenPlugin());
            
            DokumentationsForm.Plugins.Add(new MaschineWorkedAreaUpdater());
            DokumentationsForm.Plugins.Add(new MaschinenTaskDurationUpdater());
            
            DokumentationsForm.Plugins.Add(new PersonenTaskDurationUpdater());
            DokumentationsForm.Plugins.Add(new PersonenWorkedAreaUpdater());
        }

        public override Func<string, ManagementDataBase> ManagementDataDeserializer =>
            PflanzenbauManagementDataDeserializer;

        private ManagementDataBase PflanzenbauManagementDataDeserializer(string source)
        {
            var data = JsonConvert.DeserializeObject<ManagementData>(source);

            //With old pflanzenbau apps, we might not receive SchlagGruppen from desktop.
            //Generate it manually for that case here.
            if (data.SchlagGruppen == null)
            {
                data.SchlagGruppen    = data.Schlaege.Where(schlag => !string.IsNullOrEmpty(schlag.GruppenName))
                .GroupBy(schlag => schlag.GruppenName, schlag => schlag.Id)
                .Select(g => new SchlagGruppe { Name = g.Key, SchlagIds = g.ToList() })
                .ToList();
            }

            if (data.MetaInformation == null)
            {
                data.MetaInformation = new MetaInformation();
            }

            if (string.IsNullOrEmpty(data.MetaInformation.Waehrung))
            {
                data.MetaInformation.Waehrung = "€";
            }


            return data;
        }

        protected override Func<ManagementDataBase, Task<Kartei>> KarteiExtractor =>
            KarteiExtractorAsync;

        private async Task<Kartei> KarteiExtractorAsync(ManagementDataBase data) =>
            await ManagementDataToSchlagkarteiExtractor.Extract(data as ManagementData);

        protected override Func<string, Kartei> KarteiDeserializer =>
            (source => JsonConvert.DeserializeObject<Schlagkartei>(source));
        
        protected override string KopplungsAnleitung => ManagementBase.Translate.KopplungsAnleitungMIVIVELNET;

        protected override TestBackend CreateTestBackend() => new PflanzenbauTestBackend(new TestBackendSettings());

        private void AddOffeneBuchungToDemo()
        {
            var offeneBuchung = JsonConvert.DeserializeObject<PflanzenbauDokumentation>(@"{""DatabaseGUID"":""{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}"",""PlanungsGUID"":""KV214B6A5C8NzYxNTQwNzQ3fDR8VQ=="",""AktuellesErntejahr"":2021,""TaetigkeitId"":""202"",""BetriebsId"":""1"",""GesamtDauerInH"":0,""Schlaege"":[{""SchlagId"":""1292"",""BearbeitungsFlaecheInHa"":12.778}],""Personen"":[{""PersonId"":""3""}],""Maschinen"":[{""MaschineId"":""18"",""FlaecheInHa"":12.778},{""MaschineId"":""19"",""FlaecheInHa"":12.778}],""Mittel"":[{""MittelId"":""147"",""MengeProHa"":180,""EinheitId"":""3"",""IsoDDI"":0,""IsoWert"":0},{""MittelId"":""151"",""MengeProHa"":0.5,""EinheitId"":""3"",""IsoDDI"":0,""IsoWert"":0},{""MittelId"":""206"",""MengeProHa"":0.1,""EinheitId"":""3"",""IsoDDI"":0,""IsoWert"":0},{""MittelId"":""152"",""MengeProHa"":200,""EinheitId"":""7"",""IsoDDI"":0,""IsoWert"":0}],""Zeitpunkt"":""2021-05-27T00:00:00""}");
            var offeneBuchung2 = JsonConvert.DeserializeObject<PflanzenbauDokumentation>(@"{""DatabaseGUID"":""{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}"",""PlanungsGUID"":""KV214B6A5A9NzYxNTQwNzQ3fDV8VQ=="",""AktuellesErntejahr"":2021,""TaetigkeitId"":""203"",""BetriebsId"":""1"",""GesamtDauerInH"":0,""Schlaege"":[{""SchlagId"":""1291"",""BearbeitungsFlaecheInHa"":7.8769},{""SchlagId"":""1292"",""BearbeitungsFlaecheInHa"":12.778},{""SchlagId"":""1288"",""BearbeitungsFlaecheInHa"":10.774400000000002}],""Personen"":[{""PersonId"":""2""}],""Maschinen"":[{""MaschineId"":""21"",""FlaecheInHa"":31.429300000000005},{""MaschineId"":""42"",""FlaecheInHa"":31.429300000000005}],""Zeitpunkt"":""2021-08-20T00:00:00""}");
            
            OpenDocumentations.Put(new PflanzenbauOffeneBuchung(offeneBuchung));
            OpenDocumentations.Put(new PflanzenbauOffeneBuchung(offeneBuchung2));
        }

        protected override void SetupAfterDataCenter()
        {            
            base.SetupAfterDataCenter();
            new ManagementMigrator(new ManagementDataVersionPersistence(), ManagementDataPersistence).Upgrade();
            new FieldCardMigrator(new MigratorVersionPersistence("kartei"), FieldCardPersistence).Upgrade();
            Planbucher.Setup();

            var desktopBackend = DataCenter.Backends.FirstOrDefault(b => b is DesktopBackend) as DesktopBackend;
            if (desktopBackend != null)
            {
                desktopBackend.Fetcher.AddFetcher(new MivivelNetPlanbuchungsFetcher(Planbucher.PlannedDocumentations as BuchungsStore<PflanzenbauPlanbuchung>));
            }

            var demoBackend = DataCenter.Backends.FirstOrDefault(b => b is DemoBackend) as DemoBackend;
            if (demoBackend != null)
            {              
                demoBackend.AfterInitialImport += AddOffeneBuchungToDemo;

                demoBackend.AfterInitialImport += () => { };
            }          
           
        }
        
        public override async Task ResetKopplung()
        {
            await TaskManagement.Instance.StopAllTasks();
            await base.ResetKopplung();
        }

        protected override void OnResetComplete()
        {
            base.OnResetComplete();
            StammdatenQueue?.Clear();
        }

        protected override void SetupOpenDocumentations(out IBuchungsStore openDocumentations)
        {
            openDocumentationsStore.Clean();
            openDocumentations = openDocumentationsStore;                              
            MessageBus.OnNewStammdaten += OnNewStammdaten;
        }        
        
        private void OnNewStammdaten(ManagementDataBase obj)
        {
            foreach (var state in SharedManagementApp.Instance.OpenDocumentations.ToList())
            {
                SharedManagementApp.Instance.OpenDocumentations.Put(state);
            }

        }
        
        public override void Enter()
        {
            UseLocationManager = true;
            base.Enter();

            if (UseLocationManager)
            {
                MessageBusBase.RegisterToOnEnterForgroundAndFireIfAlreadyInForeground(StartLocationServiceAsync);
                MessageBusBase.OnEnterBackground += LocationManager.Stop;
            }

            StammdatenQueue = new QueuedStammdaten(DataCenter.StammdatenPublisher);

            MessageBus.OnShowGeoLocation += ShowGeoLocation;

            if (PflanzenbauFeature.ShowMenuHeadlineItem)
            {
                Screen.Menu.Add(new MenuHeadlineItem());
            }

            if (PflanzenbauFeature.PersonenbezogeneZeiterfassung)
            {
                Screen.Replace(null, new ZeiterfassungsForm());
            }

            Screen.Replace(null, new PflanzenbauDokumentationsOverview { Icon = AppIcon.documentations_dark });
            DeepLinkConsumer.PlannedTab = ManagementBase.Translate.Dokumentationen;
            Screen.Replace(null, new SchlagkarteiForm(DataCenter.Kartei as Schlagkartei,SchlagSortierung) { Icon = AppIcon.icon_pflanzenbau });
            Screen.Replace(null, CreateStandortForm());
            Screen.Replace(null, new WeatherForm());

            if (PflanzenbauFeature.ArbeitsstatusAnalyse)
            {
                Screen.Replace(null, new AnalyseForm());
            }

            Screen.Replace(null, new Settings.PflanzenbauEinstellungsForm { Icon = AppIcon.icon_einstellungen });
            Screen.SwitchTo(ManagementBase.Translate.Dokumentationen, false);                       
        }

        private StandortForm CreateStandortForm()
        {
            var schlaggrenzenPlugin = new SchlaggrenzenPlugin();
            var hofKartePlugin = new HofkartePlugin();
            
            var plugins = new List<Plugin>() { 
                schlaggrenzenPlugin,
                new AutoFollowPlugin(),
                hofKartePlugin                
            };
            
            if (PflanzenbauFeature.ShowRainRadar)
            {
                plugins.Add(new RainPlugin());
            }
            
            var form = new StandortForm(standort = new Standort(new PluginManager(plugins), DataCenter.ActiveBackend is DemoBackend, true));

            SchlagSortierung.ValueChanged += obj =>
            {
                hofKartePlugin.Update();
                schlaggrenzenPlugin.Update();
            };

            MessageBus.OnNewStammdaten += obj =>
            {
                hofKartePlugin.Update();
                schlaggrenzenPlugin.Update();
            };
            return form;
        }

        public override void Exit()
        {
            if (UseLocationManager)
            {
                MessageBusBase.OnEnterBackground -= LocationManager.Stop;
            }

            MessageBus.OnShowGeoLocation -= ShowGeoLocation;
            DataRetriever.OnNewStammdatumAdded = s => { };
            TaskManagement.Instance.NewCodingDataInserted = s => s;
            TaskManagement.Instance.TaskUpdated = s => { };
            TaskManagement.Instance.TaskCompleted = s => { };
            TaskManagement.Instance.TaskCreated = a => { };
            base.Exit();
        }
        
        private async void ShowGeoLocation(Box box)
        {
            Screen.SwitchToRoot(Translate.Karte);
            await Task.Delay(TimeSpan.FromSeconds(0.5));
            await standort.MoveTo(box);
        }

        private void ConfigureFeatures(ManagementDataBase data)
        {
            //Set with features from backend
            PflanzenbauFeature.SchlagAnlegen = data.Features.Contains(Data.PflanzenbauFeature.SchlägeAnlegen);
            PflanzenbauFeature.MittelAnlegen = data.Features.Contains(Data.PflanzenbauFeature.MittelAnlegen);
            PflanzenbauFeature.SortenAnlegen = data.Features.Contains(Data.PflanzenbauFeature.SorteAnlegen);
            PflanzenbauFeature.BetriebAnlegen = data.Features.Contains(Data.PflanzenbauFeature.BetriebAnlegen);
            PflanzenbauFeature.MaschineAnlegen = data.Features.Contains(Data.PflanzenbauFeature.MaschinenAnlegen);
            PflanzenbauFeature.PersonenbezogeneZeiterfassung = data.Features.Contains(Data.PflanzenbauFeature.PersonenbezogeneZeiterfassung);

            //Activating platform depending features
            PflanzenbauFeature.ShowRainometer = true;
            PflanzenbauFeature.ArbeitsstatusAnalyse = true;
            PflanzenbauFeature.ElledorFillAssist = true;
            PflanzenbauFeature.ShowRainRadar = IsNotOldAndroidPlatform();
            PflanzenbauFeature.ShowMenuHeadlineItem = IsNotOldAndroidPlatform();

            SelectionDependingGroup.UseRemoveAllAction = true;
            ManagementAppFeature.Map = true;
        }

        public static Schlag FindSchlag(List<Schlag> schläge, Coordinate coordinate)
        {
            if (coordinate != null)
            {
                foreach (var schlag in schläge)
                {
                    var schlaggrenze = schlag.Schlaggrenze();
                    if (schlaggrenze != null && schlaggrenze.Polygon.Contains(coordinate))
                    {
                        return schlag;
                    }
                }
            }

            return null;
        }

        private bool IsNotOldAndroidPlatform()
        {
#if ANDROID
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.Kitkat)
            {
                return false;
            }
#endif
            return true;
        }
    }

    public class Standort : Map
    {       
        public Standort(PluginManager pm, bool demoMode, bool enableWeather) : base(pm, enableWeather)
        {
            Name = Translate.Karte;
        }
    }
}
