using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrabeTia;
using BrabeTia.IssueReporting;
using ManagementBase.Backends;
using ManagementBase.Data;
using ManagementBase.DataLoading;
using ManagementBase.Migration;
using Newtonsoft.Json;
using PerpetualEngine.Storage;

namespace ManagementBase
{
	public static class ManagementAppFeature
	{
		public static bool Map { get; set; }
	}

	/// <summary>
	/// The app object of a management app. Enter builds, on first call, the persistence, the
	/// backends, the DataCenter and the booking stores, then starts the active backend; the app
	/// class adds its screens to Screen after base.Enter().
	/// </summary>
	public abstract class SharedManagementApp : SharedApp
	{
		public static SharedManagementApp Instance { get; private set; }

		public IssueTracking IssueTracking { get; }
		public DataCenter DataCenter { get; private set; }
		public IBuchungsStore OpenDocumentations { get; private set; }
		public Planbucher Planbucher { get; set; }

		/// <summary>
		/// ManagementData.json and JournalIndex.json in the storage folder (SimpleStorage.Folder).
		/// </summary>
		public ManagementDataPersistence ManagementDataPersistence { get; }
		public FieldCardPersistence FieldCardPersistence { get; }

		/// <summary>
		/// The issue-tracking stand-in sends nothing, so the store and in-house keys are not used.
		/// </summary>
		public static IssueTracking CreateIssueTracking(string appStoreKeys, string inhouseKeys, string userId, bool defaultValue)
		{
			return new IssueTracking(defaultValue);
		}

		protected SharedManagementApp(IssueTracking issueTracking)
		{
			Instance = this;
			IssueTracking = issueTracking;
			var files = new FileDataPersistence(SimpleStorage.Folder);
			ManagementDataPersistence = new ManagementDataPersistence(files) { DeserializeStammdaten = s => ManagementDataDeserializer(s) };
			FieldCardPersistence = new FieldCardPersistence(files) { DeserializeKartei = s => KarteiDeserializer(s) };
		}

		public abstract Func<string, ManagementDataBase> ManagementDataDeserializer { get; }

		protected abstract Func<ManagementDataBase, Task<Kartei>> KarteiExtractor { get; }

		protected virtual Func<string, Kartei> KarteiDeserializer => s => JsonConvert.DeserializeObject<Kartei>(s);

		protected virtual string KopplungsAnleitung => Translate.KopplungsAnleitungMIVIVELNET;

		protected virtual string Channel => GetType().Name;

		protected virtual TestBackend CreateTestBackend() => null;

		protected virtual List<Backend> CreateProductionBackends()
		{
			return new List<Backend>
			{
				new DesktopBackend(KopplungsAnleitung, Channel, ManagementDataDeserializer, KarteiExtractor),
				new DemoBackend(ManagementDataDeserializer, KarteiExtractor)
			};
		}

		protected virtual FinishedDocumentationCleaner CreateFinishedDocumentationCleaner() => new FinishedDocumentationCleaner();

		/// <summary>
		/// Hook after the DataCenter exists and before the active backend starts: the app upgrades
		/// older stored data here, before it is loaded.
		/// </summary>
		protected virtual void SetupAfterDataCenter()
		{
		}

		protected abstract void SetupOpenDocumentations(out IBuchungsStore openDocumentations);

		public virtual void Init()
		{
			Report.BusinessLogic(this, $"{Channel} {Version}");
		}

		public virtual void Enter()
		{
			if (DataCenter == null)
				Setup();
		}

		public virtual void Exit()
		{
			if (UseLocationManager)
				LocationManager.Stop();
		}

		void Setup()
		{
			// The backends are handed the open-bookings store, so it is set up first.
			SetupOpenDocumentations(out var openDocumentations);
			OpenDocumentations = openDocumentations;

			var backends = CreateProductionBackends();
			var testBackend = CreateTestBackend();
			if (testBackend != null)
				backends.Add(testBackend);

			DataCenter = new DataCenter(backends, ManagementDataPersistence, FieldCardPersistence);
			// The cleaner works on the stored list, so the in-memory list is made after it.
			CreateFinishedDocumentationCleaner()?.Clean();
			new FinishedDocumentations();

			SetupAfterDataCenter();
			DataCenter.Start();
		}

		public IEnumerable<BuchungsState> RunningTasks() => OpenDocumentations?.Where(b => b.IsRunning) ?? Enumerable.Empty<BuchungsState>();

		public bool HasRunningTasks() => RunningTasks().Any();

		/// <summary>
		/// Logout: the active backend forgets its login and all local data is deleted.
		/// </summary>
		public virtual Task ResetKopplung()
		{
			DataCenter.Reset();
			OnResetComplete();
			return Task.CompletedTask;
		}

		protected virtual void OnResetComplete()
		{
			Report.BusinessLogic(this, "reset complete");
		}

		public virtual bool IsTestUser() => DataCenter?.ActiveBackend is TestBackend;
	}
}
