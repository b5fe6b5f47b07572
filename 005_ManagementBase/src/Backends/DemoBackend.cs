using System;
using System.Threading.Tasks;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase.Data;
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	/// <summary>
	/// Runs the app on the bundled demo data set (asset DemoData.json) with its demo bookings.
	/// </summary>
	public class DemoBackend : Backend
	{
		public const string DemoDataAsset = "DemoData.json";
		const string ActiveKey = "active";

		readonly Func<string, ManagementDataBase> deserialize;
		readonly Func<ManagementDataBase, Task<Kartei>> extractKartei;
		readonly SimpleStorage storage = SimpleStorage.EditGroup("DemoBackend");
		Task import = Task.CompletedTask;

		/// <summary>
		/// Raised once the demo data and its open bookings are in place.
		/// </summary>
		public event Action AfterInitialImport = delegate { };

		public DemoBackend(Func<string, ManagementDataBase> deserialize, Func<ManagementDataBase, Task<Kartei>> extractKartei)
		{
			this.deserialize = deserialize;
			this.extractKartei = extractKartei;
		}

		public override bool IsAuthorized => storage.Get(ActiveKey, false);

		/// <summary>
		/// Makes the demo the active backend; the task ends when the demo data is imported.
		/// </summary>
		public Task Start()
		{
			storage.Put(ActiveKey, true);
			Authorized();
			return import;
		}

		/// <summary>
		/// Imports the demo data unless data is already loaded (e.g. from the last run).
		/// </summary>
		public override void StartRecurringUpdates()
		{
			if (ManagementDataStash.Data == null)
				import = Import();
		}

		async Task Import()
		{
			var json = AssetReader.LoadFile(DemoDataAsset);
			if (json == null)
			{
				ManagementDataStash.ImportError = true;
				return;
			}
			var data = deserialize(json);
			// The extractor may drop the fields of other harvest years from data, so it runs first.
			var kartei = await extractKartei(data);
			NewStammdatenAvailable(data);
			NewKarteiAvailable(kartei);
			AddOpenDocumentations();
			SharedManagementApp.Instance?.Planbucher?.AddDemoPlanbuchungen();
			AfterInitialImport();
		}

		/// <summary>
		/// Demo bookings of the app; the base data set brings none.
		/// </summary>
		protected virtual void AddOpenDocumentations()
		{
		}

		public override GroupItem CreateConnectionGroup()
		{
			var group = new GroupItem(Translate.Demo);
			var start = new ActionItem(Translate.DemoStarten) { Summary = Translate.StartenSieDenDemoModusUmDieseAppOhneKopplungZuTesten };
			start.Tapped += async () =>
			{
				start.Summary = Translate.DemodatenWerdenGeladen;
				await Start();
				start.Summary = Translate.DemodatenWurdenGeladen;
			};
			group.Add(start);
			return group;
		}

		protected override KopplungsGroup CreateKopplungsGroup(BrabeTia.IssueReporting.IssueTracking issueTracking, IAnalytics analytics)
		{
			return new KopplungsGroup(issueTracking, analytics, Translate.DemoModus, Translate.BeendetDemoModus, Translate.LöschtLokaleDatenUndKopplung,
				string.Format(Translate.ZuletztAktualisiertAm + " {0}", LastStammdatenUpdate));
		}

		public override void Reset()
		{
			storage.Delete(ActiveKey);
			base.Reset();
		}
	}
}
