/*
 * Unit tests for the ManagementBase core, run against real storage folders and the repo's demo
 * data asset. TestEnvironment.Setup gives each test a new temp storage folder and clears the
 * cached management data. TestApp and TestPlanbucher wire the abstract app and planner to a
 * JSON-backed TestBuchung type. The data-center tests drive the demo backend through import,
 * restart, backend switch and reset. The store tests check replace-by-id and one-time migration.
 * ReplyServer stands in for the HTTP service so the updater and scheduler tests can control status
 * codes and bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BrabeTia;
using BrabeTia.IssueReporting;
using ManagementBase;
using ManagementBase.Backends;
using ManagementBase.Data;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Xunit;
using Translate = ManagementBase.Translate;

namespace Tests
{
	/// <summary>
	/// These tests share static state (storage folders, ManagementDataStash, MessageBus events), so
	/// the collection runs its tests one after another.
	/// </summary>
	[CollectionDefinition("ManagementBase", DisableParallelization = true)]
	public class ManagementBaseCollection { }

	/// <summary>Fresh storage folders and the repo's assets for one test.</summary>
	static class TestEnvironment
	{
		/// <summary>
		/// Must run before any app or store is created, because it points every storage layer at a
		/// new folder. Each call returns a different folder, so nothing stored by an earlier test
		/// is seen.
		/// </summary>
		public static string Setup()
		{
			var dir = AppContext.BaseDirectory;
			// Walks up from the build output until a directory holds the app project. This lets
			// the tests read its Assets folder wherever the binaries are placed.
			while (!Directory.Exists(Path.Combine(dir, "008_PflanzenbauDroidFenriNia")))
				dir = Path.GetDirectoryName(dir);
			Android.Content.Res.AssetManager.RootPath = Path.Combine(dir, "008_PflanzenbauDroidFenriNia", "Assets");
			SharedApp.Context = new Android.Content.Context();
			// The "N" format gives 32 hex digits with no dashes, so each folder name is unique and
			// contains only path-safe characters.
			var folder = Path.Combine(Path.GetTempPath(), "mb-tests-" + Guid.NewGuid().ToString("N"));
			SimpleStorage.Folder = folder;
			// Simple storage and the account store share one folder. Deleting or inspecting that
			// folder therefore covers both kinds of persisted data.
			Xamarin.Auth.AccountStore.Folder = folder;
			// Clears the data cached by a previous test or app instance. A new app must then load
			// from disk or import again.
			ManagementDataStash.Data = null;
			return folder;
		}
	}

	/// <summary>
	/// With opt-in serialization, only properties marked for JSON are written; here that is the
	/// "name" text. The constructor's parameter names match the "id" and "name" keys in the demo
	/// planned bookings.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class TestBuchung : BuchungsState
	{
		[JsonConstructor]
		public TestBuchung(string id, string name) : base(null, id) { Text = name; }

		[JsonProperty("name")] public string Text { get; set; }
		public override string Name => Text;
		public override string Summary => Text;
		public override bool IsIntact => true;
		public override DokumentationsForm CreateEditForm() => null;
	}

	public class TestPlanbucher : Planbucher
	{
		/// <summary>
		/// Counts calls to the version-below-3 migration hook, so a test can check that the
		/// migration runs only while the stored version is old.
		/// </summary>
		public int Migrations;
		/// <summary>
		/// Each demo planned-booking JSON string becomes a TestBuchung in the planned store.
		/// </summary>
		protected override void AddPlanbuchung(string json) => PlannedDocumentations.Put(JsonConvert.DeserializeObject<TestBuchung>(json));
		protected override IBuchungsStore CreatePlannedDocumentations()
		{
			var store = new BuchungsStore<TestBuchung>("PlannedDocumentations");
			// The persistence-version check runs as soon as the store exists, so a migration is
			// counted at most once per created store.
			HandleDifferentPersistenceVersions(store);
			return store;
		}
		public override void HandleVersionLower3<T>(BuchungsStore<T> store) => Migrations++;
		protected override string[] DemoPlanbuchungen => new[] { "{\"id\":\"p1\",\"name\":\"Plan\"}" };
	}

	/// <summary>The app as a host creates it, on the real demo data asset.</summary>
	public class TestApp : SharedManagementApp
	{
		public int Imports;
		/// <summary>
		/// The planner is replaced before the app is entered, because SetupAfterDataCenter calls
		/// its Setup.
		/// </summary>
		public TestApp() : base(CreateIssueTracking("", null, null, false)) { Planbucher = new TestPlanbucher(); }
		public override Func<string, ManagementDataBase> ManagementDataDeserializer => s => JsonConvert.DeserializeObject<Pflanzenbau.Data.ManagementData>(s);
		/// <summary>
		/// Returns an empty Kartei without looking at the data, so tests only check that some
		/// Kartei is present or cleared.
		/// </summary>
		protected override Func<ManagementDataBase, Task<Kartei>> KarteiExtractor => d => Task.FromResult(new Kartei());
		protected override TestBackend CreateTestBackend() => new TestBackend(new TestBackendSettings());
		protected override void SetupOpenDocumentations(out IBuchungsStore openDocumentations) => openDocumentations = new BuchungsStore<TestBuchung>("OffeneBuchungen");
		/// <summary>
		/// Runs once the data center exists, which Demo needs because it searches
		/// DataCenter.Backends. The import counter starts at 0 for each app instance, which lets a
		/// restart test expect no new import.
		/// </summary>
		protected override void SetupAfterDataCenter()
		{
			Planbucher.Setup();
			Demo.AfterInitialImport += () => Imports++;
		}
		/// <summary>
		/// Single() throws unless exactly one backend of that type is registered.
		/// </summary>
		public DemoBackend Demo => DataCenter.Backends.OfType<DemoBackend>().Single();
		public TestBackend Test => DataCenter.Backends.OfType<TestBackend>().Single();
	}

	[Collection("ManagementBase")]
	public class DataCenterTests
	{
		[Fact]
		public async Task DemoImportSurvivesRestartAndBackendSwitchDropsIt()
		{
			var folder = TestEnvironment.Setup();
			var app = new TestApp();
			app.Enter();
			// Right after entering on an empty storage folder, no backend is active until one is
			// started.
			Assert.Null(app.DataCenter.ActiveBackend);

			await app.Demo.Start();
			Assert.Same(app.Demo, app.DataCenter.ActiveBackend);
			var data = Assert.IsType<Pflanzenbau.Data.ManagementData>(ManagementDataStash.Data);
			Assert.Equal("{2C14F5B9-54A8-4093-9BB2-2D3DA0AF5E98}", data.DatabaseGUID);
			// The first half shows that an empty ManagementData counts as empty, so the demo
			// data's non-emptiness proves something was imported.
			Assert.True(new Pflanzenbau.Data.ManagementData().IsEmpty() && !data.IsEmpty());
			Assert.NotNull(app.DataCenter.Kartei);
			Assert.True(File.Exists(Path.Combine(folder, "ManagementData.json")));
			Assert.Equal(1, app.Imports);
			// The planned store holds exactly the one demo booking, with id "p1", from
			// TestPlanbucher.
			Assert.Equal("p1", Assert.Single(app.Planbucher.PlannedDocumentations).Id);
			Assert.NotEqual(default(DateTime), app.Demo.LastStammdatenUpdate);
			app.OpenDocumentations.Put(new TestBuchung("o1", "Entwurf"));

			// Restart: the demo stays active on the stored data, nothing is imported again.
			ManagementDataStash.Data = null;
			var restarted = new TestApp();
			restarted.Enter();
			Assert.Same(restarted.Demo, restarted.DataCenter.ActiveBackend);
			Assert.Equal(data.DatabaseGUID, (ManagementDataStash.Data as Pflanzenbau.Data.ManagementData).DatabaseGUID);
			Assert.Equal(0, restarted.Imports);
			// The draft put into the open store before the restart is read back from disk by the
			// new app.
			Assert.Single(restarted.OpenDocumentations);

			// Switching to another backend resets the demo and deletes its local data.
			int resets = 0;
			Action onReset = () => resets++;
			// The handler is added just around the switch and removed at once. MessageBus is
			// static, so a handler left in place would keep counting in later tests.
			MessageBus.OnResetKopplung += onReset;
			restarted.Test.Start();
			MessageBus.OnResetKopplung -= onReset;
			Assert.Same(restarted.Test, restarted.DataCenter.ActiveBackend);
			Assert.False(restarted.Demo.IsAuthorized);
			// Exactly one reset is announced. After it the cached data, both booking stores and
			// the stored data file are all gone.
			Assert.Equal(1, resets);
			Assert.Null(ManagementDataStash.Data);
			Assert.Empty(restarted.OpenDocumentations);
			Assert.Empty(restarted.Planbucher.PlannedDocumentations);
			Assert.False(File.Exists(Path.Combine(folder, "ManagementData.json")));
		}

		[Fact]
		public async Task ResetKopplungLeavesNoActiveBackend()
		{
			TestEnvironment.Setup();
			var app = new TestApp();
			app.Enter();
			await app.Demo.Start();
			bool completed = false;
			// The handler is attached after the demo has started, so it counts only the reset
			// triggered below.
			app.DataCenter.ResetComplete += () => completed = true;

			await app.ResetKopplung();

			Assert.Null(app.DataCenter.ActiveBackend);
			Assert.True(completed);
			Assert.Null(app.DataCenter.Kartei);
			// The reset also clears the demo's master-data timestamp back to its default.
			Assert.Equal(default(DateTime), app.Demo.LastStammdatenUpdate);
		}
	}

	[Collection("ManagementBase")]
	public class BuchungsStoreTests
	{
		[Fact]
		public void PutReplacesByIdAndStoreReadsBack()
		{
			TestEnvironment.Setup();
			var store = new BuchungsStore<TestBuchung>("Store");
			store.Put(new TestBuchung("a", "eins"));
			store.Put(new TestBuchung("b", "zwei"));
			// Putting an item whose id is already stored replaces it, so "a" ends up with the text
			// "drei".
			store.Put(new TestBuchung("a", "drei"));
			store.Remove("b");
			// Removing an id that was never stored ("x") is expected to complete without an
			// exception.
			store.Remove("x");

			// A second store with the same name reads what the first one persisted, so the
			// assertion checks the stored file and not the first instance.
			var reread = new BuchungsStore<TestBuchung>("Store");
			var only = Assert.IsType<TestBuchung>(Assert.Single(reread));
			Assert.Equal(("a", "drei"), (only.Id, only.Name));
		}

		[Fact]
		public void PlannedStoreMigratesOnce()
		{
			TestEnvironment.Setup();
			var first = new TestPlanbucher();
			first.Setup();
			var second = new TestPlanbucher();
			second.Setup();
			// Both planners share the storage folder. The first one migrates and stores the new
			// version, so the second finds nothing to migrate: (1, 0).
			Assert.Equal((1, 0), (first.Migrations, second.Migrations));
		}
	}

	/// <summary>Answers each request with the next queued reply, with a Date header.</summary>
	sealed class ReplyServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// Replies are taken in arrival order, one per request. Once the queue is empty, every
		/// request gets 200 with "[]".
		/// </summary>
		public readonly Queue<(int status, string body)> Replies = new Queue<(int, string)>();
		public readonly string Url;

		public ReplyServer()
		{
			// Binding a listener to port 0 lets the OS pick a free port. That listener is stopped
			// at once so HttpListener can take the port.
			var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = $"http://127.0.0.1:{port}/";
			listener.Prefixes.Add(Url);
			listener.Start();
			// Requests are served on a background task for the life of the listener.
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				// GetContextAsync throws once Dispose closes the listener. Returning here ends the
				// loop.
				try { context = await listener.GetContextAsync(); } catch { return; }
				var (status, body) = Replies.Count > 0 ? Replies.Dequeue() : (200, "[]");
				context.Response.StatusCode = status;
				// "r" writes the RFC 1123 form that HTTP Date headers use. The updater can read
				// the server time from it.
				context.Response.Headers["Date"] = DateTime.UtcNow.ToString("r");
				var bytes = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose() => listener.Close();
	}

	[Collection("ManagementBase")]
	public class UpdaterAndSchedulerTests
	{
		/// <summary>
		/// Builds an updater whose download URL is the server URL followed by the updater id. With
		/// a null server the URL is just the id.
		/// </summary>
		static FenriNiaUpdater Updater(ReplyServer server, string id, Func<string, object> importer) =>
			new FenriNiaUpdater(id, new FenriNiaDownloader(new FenriNiaCredentials("svc", "user", "pw"), server?.Url + id, "since", "test"), importer);

		/// <summary>
		/// Runs one scheduler round over the given updaters. It returns the round's result text and
		/// the state of the last UpdateOperation seen on the bus.
		/// </summary>
		static async Task<(string text, OperationState state)> Refresh(params FenriNiaUpdater[] updaters)
		{
			var connection = new FenriNiaConnectionInformation { Updaters = updaters };
			var scheduler = new FenriNiaUpdateScheduler(connection, updaters);
			UpdateOperation last = null;
			// Keeps only the most recent UpdateOperation, so the returned state is the one
			// reported last in the round.
			Action<Operation> track = o => { if (o is UpdateOperation u) last = u; };
			MessageBus.OnOperationStateChanged += track;
			scheduler.Start();
			var text = await scheduler.Refresh();
			scheduler.Stop();
			scheduler.Dispose();
			MessageBus.OnOperationStateChanged -= track;
			return (text, last.State);
		}

		[Fact]
		public async Task ImporterResultsBecomeImportOperations()
		{
			TestEnvironment.Setup();
			using var server = new ReplyServer();
			var imports = new List<ImportOperation>();
			// Operations still in GoingToStart are skipped, so each updater adds one entry per
			// later state change.
			Action<Operation> track = o => { if (o is ImportOperation i && i.State != OperationState.GoingToStart) imports.Add(i); };
			MessageBus.OnOperationStateChanged += track;
			await Updater(server, "u1", s => ImporterResult.UnchangedContent).Update();
			await Updater(server, "u2", s => ImporterResult.SuccessfullyUpdatedContent).Update();
			await Updater(server, "u3", s => throw new FormatException()).Update();
			MessageBus.OnOperationStateChanged -= track;

			Assert.Equal(new[] { OperationState.Finished, OperationState.Finished, OperationState.Error }, imports.Select(i => i.State));
			// An unchanged result carries no data, while an updated result does.
			Assert.Null(imports[0].Data);
			Assert.NotNull(imports[1].Data);
			// The server date is kept even after an import error, so the next request is incremental.
			Assert.NotEqual(DateTime.MinValue, Updater(server, "u3", s => null).LastUpdateDate);
		}

		[Fact]
		public async Task SchedulerReportsTheRoundsResult()
		{
			TestEnvironment.Setup();
			using var server = new ReplyServer();
			Assert.NotNull(Translate.AktualisierungErfolgreich);

			server.Replies.Enqueue((200, "[1]"));
			Assert.Equal((Translate.AktualisierungErfolgreich, OperationState.Finished), await Refresh(Updater(server, "a", s => s)));

			server.Replies.Enqueue((200, "[2]"));
			Assert.Equal((Translate.KeineNeuenDaten, OperationState.Finished), await Refresh(Updater(server, "b", s => ImporterResult.NoUdate)));

			server.Replies.Enqueue((401, ""));
			// A 401 reply fails the round even though the importer would accept the body.
			Assert.Equal((Translate.AktualisierungFehlgeschlagen, OperationState.Error), await Refresh(Updater(server, "c", s => s)));

			// An updater that throws (here: no downloader) fails the round instead of reporting success.
			Assert.Equal((Translate.AktualisierungFehlgeschlagen, OperationState.Error), await Refresh(new FenriNiaUpdater("d", null, s => s)));
		}
	}
}
