/*
 * Tests the libraries beside the app: the module life cycle, the dispatcher client against the
 * replacement server, the rainometer parser and downloader, and JSON rounding and GeoJSON round
 * trips. The module tests share the static Steps list and one logger, so StartFresh resets the
 * service provider, the module manager and both records before each run. The network tests reach
 * the server through StubServerFixture, which takes the address from AppHost.ServerUrl and so
 * starts the server on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BraroNia.Network;
using ManagementBase.GeoJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelrenia.App.Api.InCab;
using Pflanzenbau.Data;
using RainometerLib;
using Xunit;

namespace Tests
{
	/// <summary>The stub server (tests/AppHost.cs), started once for the whole run.</summary>
	public class StubServerFixture
	{
		/// <summary>
		/// Reading ServerUrl starts the shared server if no earlier test did.
		/// </summary>
		public readonly string BaseUrl = AppHost.ServerUrl;
	}

	public class LibraryTests : IClassFixture<StubServerFixture>
	{
		readonly string baseUrl;

		public LibraryTests(StubServerFixture server) => baseUrl = server.BaseUrl;

		// J24: in-cab module life cycle
		public static readonly List<string> Steps = new List<string>();

		/// <summary>
		/// Records each message as "severity: text", so assertions can search for entries like
		/// "Info: Field running".
		/// </summary>
		class TestLogger : ILogger
		{
			public bool NoLogDetails { get; set; }
			public StringBuilder History { get; set; } = new StringBuilder();
			public void Log(object anObject, Severity severity = Severity.unknown) => History.AppendLine(severity + ": " + anObject);
			public void Log(string message, Severity severity = Severity.unknown) => History.AppendLine(severity + ": " + message);
			public void Log(Exception exc, Severity severity = Severity.Error) => History.AppendLine(severity + ": " + exc.Message);
		}

		/// <summary>
		/// Records every life cycle step and fails on deactivation, so the test can see both the
		/// order and that a failure does not stop the other modules.
		/// </summary>
		public class FieldModule : Module
		{
			readonly ILogger logger;
			public FieldModule(ILogger logger) => this.logger = logger;
			public override string Name => "Field";
			public override void InitAssemblies() => Steps.Add("init Field");
			public override void Register() => Steps.Add("register Field");
			public override Task Start() { Steps.Add("start Field"); logger.Log("Field running", Severity.Info); return Task.CompletedTask; }
			public override void OnActivate() => Steps.Add("activate Field");
			public override void OnDeactivate() { Steps.Add("deactivate Field"); throw new InvalidOperationException("field busy"); }
		}

		public class TankModule : Module
		{
			/// <summary>
			/// Static, so each test sets it before starting modules and the value stays for later
			/// tests.
			/// </summary>
			public static bool FailStart;
			public override string Name => "Tank";
			/// <summary>
			/// Tank records no init, register or start steps, so its only entries in Steps are
			/// activation and deactivation.
			/// </summary>
			public override Task Start() => FailStart ? throw new InvalidOperationException("no tank") : Task.CompletedTask;
			public override void OnActivate() => Steps.Add("activate Tank");
			public override void OnDeactivate() { Steps.Add("deactivate Tank"); throw new InvalidOperationException("tank open"); }
		}

		/// <summary>
		/// One logger for the whole class, since the module manager keeps the first logger it
		/// resolved.
		/// </summary>
		static readonly TestLogger log = new TestLogger();

		TestLogger StartFresh(params Type[] modules)
		{
			// ModuleManager keeps the first logger it resolves, so one logger serves every test.
			ServiceProvider.Init();
			// Every resolve of ILogger returns the same shared instance, which is then cleared.
			ServiceProvider.Register<ILogger>((c, o) => log);
			log.History.Clear();
			ModuleManager.Reset();
			Steps.Clear();
			foreach (var m in modules)
				ModuleManager.Register(m);
			// Modules must be registered before InitModules and RegisterModules, which then run
			// over them in that order.
			ModuleManager.InitModules();
			ModuleManager.RegisterModules();
			return log;
		}

		[Fact]
		public async Task J24_ModulesRunTheirLifeCycleAndDeactivateCollectsFailures()
		{
			TankModule.FailStart = false;
			var log = StartFresh(typeof(FieldModule), typeof(TankModule));
			await ModuleManager.StartModules();
			ModuleManager.ActivateModules();
			var error = Assert.Throws<AggregateException>(() => ModuleManager.DeactivateModules());

			// Activation follows registration order, Field then Tank; deactivation runs in reverse
			// and still calls Field after Tank failed.
			Assert.Equal(new[] { "init Field", "register Field", "start Field", "activate Field", "activate Tank", "deactivate Tank", "deactivate Field" }, Steps);
			// Both deactivation failures are collected in one AggregateException, in the order the
			// modules were deactivated.
			Assert.Equal(new[] { "tank open", "field busy" }, error.InnerExceptions.Select(e => e.Message));
			// The module instance in All is the same object the service provider hands out for its
			// type.
			Assert.Same(ModuleManager.All[0], ServiceProvider.Resolve<FieldModule>());
			Assert.Contains("Info: Field running", log.History.ToString());
			Assert.Contains("Exception on deactivating module Tank", log.History.ToString());
		}

		[Fact]
		public async Task J24_FailingStartIsLoggedAndStopsLaterModules()
		{
			TankModule.FailStart = true;
			// Tank is registered first here, so its failing start throws before Field's start ever
			// runs.
			var log = StartFresh(typeof(TankModule), typeof(FieldModule));
			await Assert.ThrowsAsync<InvalidOperationException>(() => ModuleManager.StartModules());
			Assert.DoesNotContain("start Field", Steps);
			Assert.Contains("Error: no tank", log.History.ToString());
		}

		// J25: dispatcher client against the dispatcher replacement
		[Fact]
		public void J25_ContentGoesFromUploadThroughQueueAndDownloadToStatus()
		{
			Guid office = Guid.NewGuid(), tractor = Guid.NewGuid();
			const string contentId = "CCLV/Tag", content = "{\"Schlag\":\"Acker 1\",\"Menge\":2.5}";
			// The sender uploads content addressed to the tractor's id; the receiver signs in as
			// the tractor.
			var sender = DispatcherClient.CreateForContent(baseUrl, new NetworkCredential(office.ToString(), "pw"), "Pflanzenbau", tractor);
			var receiver = new DispatcherClient(baseUrl, tractor, "pw", "Pflanzenbau", new[] { tractor });
			// The MD5 of the text together with the content id names the item in every later
			// status and download call.
			string md5 = DispatcherClient.MD5ChecksumForStringContent(content);

			sender.UploadString(contentId, content);
			var queued = Assert.Single(receiver.ReceiveDataQueue());
			Assert.Equal((office, md5, contentId), (queued.SenderId, queued.ChecksumMD5, queued.ContentId));
			// After upload the item waits in the receiver's queue and the sender sees it as
			// Queued.
			Assert.Equal(ContentStatus.Queued, sender.ReceiveStatus(md5, contentId));

			// Downloading returns the text, marks it Downloaded and removes it from the queue.
			Assert.Equal(content, receiver.DownloadString(md5, contentId));
			Assert.Equal(ContentStatus.Downloaded, sender.ReceiveStatus(md5, contentId));
			Assert.Empty(receiver.ReceiveDataQueue());

			receiver.SendStatus(md5, contentId, ContentStatus.Processed);
			Assert.Equal(ContentStatus.Processed, sender.ReceiveStatus(md5, contentId));
			// another device got nothing
			var stranger = new DispatcherClient(baseUrl, Guid.NewGuid(), "pw", "Pflanzenbau", new[] { Guid.NewGuid() });
			// A device the content was not addressed to can neither download it nor read its
			// status.
			Assert.Throws<HttpRequestException>(() => stranger.DownloadString(md5, contentId));
			Assert.Throws<ApplicationException>(() => stranger.ReceiveStatus(md5, contentId));
		}

		[Fact]
		public void J25_TwoDevicesPairByTan()
		{
			var setup = DispatcherClient.CreateForPairing(baseUrl, new NetworkCredential("new device", "pw"), "Pflanzenbau");
			// Each call hands out a new device id: the first is used as the office, the second as
			// the tractor.
			Guid office = setup.ReceiveInitialPairingDevice(), tractor = setup.ReceiveInitialPairingDevice();
			Assert.Throws<HttpRequestException>(() => setup.UpdatePairingDevice(Guid.NewGuid(), null));
			var initiator = DispatcherClient.CreateForPairing(baseUrl, new NetworkCredential(office.ToString(), "pw"), "Pflanzenbau");
			var responder = DispatcherClient.CreateForPairing(baseUrl, new NetworkCredential(tractor.ToString(), "pw"), "Pflanzenbau");

			int tan = initiator.RequestTAN(office);
			Assert.Equal(PairingStatus.Open, initiator.ReceivePairingStatus(tan, true));
			// The initiator cannot commit before the responder has requested the pairing with the
			// TAN.
			Assert.Throws<HttpRequestException>(() => initiator.CommitPairing(tan, true));
			var pairing = responder.RequestPairing(tan, false);
			Assert.Equal((office, tractor, PairingStatus.Requested), (pairing.InitiatorId, pairing.ResponderId, pairing.Status));
			// The initiator's commit only moves the pairing to Committed; it is Paired once the
			// responder commits too.
			Assert.Equal(PairingStatus.Committed, initiator.CommitPairing(tan, true));
			Assert.Equal(PairingStatus.Paired, responder.CommitPairing(tan, false));
			Assert.Equal(PairingStatus.Paired, initiator.ReceivePairingStatus(tan, true));
		}

		// J26: rainometer
		[Fact]
		public void J26_LocationParserReadsStreetAndCity()
		{
			var json = JObject.Parse(@"{""results"":[{""address_components"":[
				{""short_name"":""7"",""types"":[""street_number""]},
				{""short_name"":""Feldweg"",""types"":[""route""]},
				{""short_name"":""Telgte"",""types"":[""locality"",""political""]}]}]}");
			// Street number is left out: only the route and the locality are joined, giving
			// "Feldweg, Telgte".
			Assert.Equal("Feldweg, Telgte", LocationParser.ParseLocationData(json, new SimplePosition(51.98, 7.78)).ToString());
			Assert.Null(LocationParser.ParseAddressData("{\"results\":[]}"));
		}

		[Fact]
		public async Task J26_DownloaderAsksTheRainometerReplacement()
		{
			// All three hosts point at the replacement server, so the requests below get its fixed
			// answers.
			Downloader.WeatherHost = Downloader.RainHost = Downloader.GeocodeHost = baseUrl;
			var near = new SimplePosition(51.9630, 7.6260);
			var place = LocationParser.ParseLocationData(JObject.Parse(await Downloader.RequestLocationDataAsync(near)), near);
			Assert.Equal("Domplatz, Münster", place.ToString());

			var found = LocationParser.ParseAddressData(await Downloader.RequestAddressDataAsync("Kröpcke Hannover"));
			Assert.Equal((52.3745, 9.7386), (found.Latitude, found.Longitude));
			// An address the server does not know yields an empty result list, which the parser
			// returns as null.
			Assert.Null(LocationParser.ParseAddressData(await Downloader.RequestAddressDataAsync("Nirgendwo")));

			var weather = JObject.Parse(await Downloader.RequestWeatherDataAsync(found));
			Assert.Equal("Hannover", (string)weather["current_observation"]["display_location"]["city"]);
			var rain = JObject.Parse(await Downloader.RequestRainDataAsync(SimplePosition.GetMockupPosition()));
			Assert.Equal(6, rain["hourly"].Count());
		}

		[Fact]
		public void J26_FibonacciNumberCounts()
		{
			var n = new FibonacciNumber();
			var seen = new List<int>();
			for (int i = 0; i < 5; i++)
				seen.Add(++n);
			Assert.Equal(new[] { 1, 2, 3, 5, 8 }, seen);
		}

		// J27: data model JSON
		[Fact]
		public void J27_RoundingConvertersRoundTrip()
		{
			var ernte = new ErnteInfo { ErnteFlaeche = 3.14159265, MengeProHa = -7.1234567, MengeGesamt = 2.345 };
			var json = JsonConvert.SerializeObject(ernte);
			var back = JsonConvert.DeserializeObject<ErnteInfo>(json);
			// Each value rounds to its own number of places when serialized: 3.14159265 to 3.1416,
			// -7.1234567 to -7.12346 and 2.345 to 2.35.
			Assert.Equal((3.1416, -7.12346, 2.35), (back.ErnteFlaeche, back.MengeProHa, back.MengeGesamt));
			// Serializing the read-back object gives the same JSON, so rounding does not drift on
			// a second pass.
			Assert.Equal(json, JsonConvert.SerializeObject(back));
		}

		[Fact]
		public void J27_GeoJsonRoundTrip()
		{
			var collection = new GeoJsonFeatureCollection
			{
				type = "FeatureCollection",
				features = new List<GeoJsonFeature>
				{
					new GeoJsonFeature { type = "Feature", geometry = new GeoJsonPolygon { type = "Polygon", coordinates = new[] { new[] { new[] { 51.9, 7.6 }, new[] { 51.91, 7.6 }, new[] { 51.91, 7.62 }, new[] { 51.9, 7.6 } } } } },
					new GeoJsonFeature { type = "Feature", geometry = new GeoJsonPoint { type = "Point", coordinates = new[] { 51.905, 7.61 } }, properties = new Dictionary<string, object> { { "name", "Hof" } } },
				}
			};
			var json = JsonConvert.SerializeObject(collection);
			var back = JsonConvert.DeserializeObject<GeoJsonFeatureCollection>(json);
			// Geometry is read back as its concrete type, polygon or point, so the coordinates
			// keep their nesting.
			Assert.Equal(7.62, Assert.IsType<GeoJsonPolygon>(back.features[0].geometry).coordinates[0][2][1]);
			Assert.Equal(51.905, Assert.IsType<GeoJsonPoint>(back.features[1].geometry).coordinates[0]);
			Assert.Equal(json, JsonConvert.SerializeObject(back));
		}
	}
}
