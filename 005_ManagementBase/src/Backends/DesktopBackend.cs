using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using BrabeTia;
using BrabeTia.InputForm;
using BraroNia.Network;
using ManagementBase.Data;
using PerpetualEngine;
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	/// <summary>
	/// The data fetchers of the desktop link, chosen by the kind of data received.
	/// </summary>
	public class DataFetcherList
	{
		readonly List<DataFetcher> fetchers = new List<DataFetcher>();

		public void AddFetcher(DataFetcher fetcher)
		{
			fetchers.Add(fetcher);
		}

		/// <summary>
		/// Imports data of the given kind; false when no fetcher takes that kind.
		/// </summary>
		public async Task<bool> Receive(string kind, string data)
		{
			var fetcher = fetchers.FirstOrDefault(f => f.Id == kind);
			if (fetcher == null) return false;
			fetcher.Import(await fetcher.Deserialize(data));
			return true;
		}
	}

	/// <summary>
	/// Link to the desktop farm program through the dispatcher: pairing by the TAN the desktop shows,
	/// then the data queue of the channel: the management data and the kinds of the Fetcher.
	/// </summary>
	public class DesktopBackend : Backend
	{
		/// <summary>Base address of the dispatcher between desktop and app.</summary>
		public static string DispatcherUrl = "https://dispatcher.example";
		public const string ManagementDataKind = "ManagementData", DokumentationKind = "Dokumentation", StammdatumKind = "NeuesStammdatum";
		const string DeviceIdKey = "DeviceId", PartnerKey = "Partner";

		readonly string kopplungsAnleitung, channel;
		readonly Func<string, ManagementDataBase> deserialize;
		readonly Func<ManagementDataBase, Task<Kartei>> extractKartei;
		readonly SimpleStorage storage = SimpleStorage.EditGroup("DesktopBackend");
		SimpleTimer timer;

		public DataFetcherList Fetcher { get; } = new DataFetcherList();

		public DesktopBackend(string kopplungsAnleitung, string channel, Func<string, ManagementDataBase> deserialize, Func<ManagementDataBase, Task<Kartei>> extractKartei)
		{
			this.kopplungsAnleitung = kopplungsAnleitung;
			this.channel = channel;
			this.deserialize = deserialize;
			this.extractKartei = extractKartei;
		}

		public override ContentPublisher CreatePublisher() => new DispatcherPublisher(this, DokumentationKind);

		public override ContentPublisher CreateStammdatenPublisher() => new DispatcherPublisher(this, StammdatumKind);

		public override bool IsAuthorized => storage.Get(PartnerKey, (string)null) != null;

		NetworkCredential Credentials => new NetworkCredential(storage.Get(DeviceIdKey, (string)null), "");

		public override GroupItem CreateConnectionGroup()
		{
			var group = new GroupItem(Translate.Kopplung);
			var tan = new TextItem(Translate.TAN);
			var start = new ActionItem(Translate.KopplungStarten);
			start.Tapped += async () =>
			{
				start.Summary = Translate.KopplungLäuft;
				start.Summary = int.TryParse(tan.Value?.Trim(), out var enteredTan) && await Pair(enteredTan) ? null : Translate.KopplungFehlgeschlagenBitteDieTANÜberprüfen;
			};
			group.AddAll(new FormItem[] { tan, start });
			return group;
		}

		public override GroupItem CreateHowtoGroup()
		{
			var group = new GroupItem(Translate.KopplungMitDesktop);
			group.Add(new StyledHtmlItem(kopplungsAnleitung));
			return group;
		}

		/// <summary>
		/// Joins the pairing the desktop opened under the TAN; once the desktop has committed it the
		/// backend is the active one. False when the TAN is unknown or the desktop does not commit.
		/// </summary>
		public async Task<bool> Pair(int tan)
		{
			try
			{
				if (storage.Get(DeviceIdKey, (string)null) == null)
				{
					var setup = DispatcherClient.CreateForPairing(DispatcherUrl, new NetworkCredential(channel, ""), channel);
					storage.Put(DeviceIdKey, (await Task.Run(() => setup.ReceiveInitialPairingDevice())).ToString());
				}
				var client = DispatcherClient.CreateForPairing(DispatcherUrl, Credentials, channel);
				var pairing = await client.RequestPairingAsync(tan, false);
				await client.CommitPairingAsync(tan, false);
				for (int i = 0; await client.ReceivePairingStatusAsync(tan, false) != PairingStatus.Paired; i++)
				{
					if (i == 120) return false;
					await Task.Delay(1000);
				}
				storage.Put(PartnerKey, pairing.InitiatorId.ToString());
			}
			catch (HttpRequestException)
			{
				return false;
			}
			Authorized();
			return true;
		}

		public override void StartRecurringUpdates()
		{
			timer?.Clear();
			timer = SimpleTimer.Create();
			timer.Repeat(TimeSpan.FromMinutes(5), async () => await Refresh());
			_ = Refresh();
		}

		public override async Task<string> Refresh()
		{
			try
			{
				return await Fetch() ? Translate.ManagementDataFetcherNewUpdatesLoaded : Translate.ManagementDataFetcherNoUpdatesAvailable;
			}
			catch (Exception e)
			{
				Report.BusinessLogic(this, e.Message);
				return Translate.ManagementDataFetcherErrorDownload;
			}
		}

		/// <summary>
		/// Downloads and imports everything queued for this device; false when nothing was queued.
		/// </summary>
		async Task<bool> Fetch()
		{
			var client = DispatcherClient.CreateForContent(DispatcherUrl, Credentials, channel, Guid.Parse(Credentials.UserName));
			var queue = await client.ReceiveDataQueueAsync();
			foreach (var element in queue)
			{
				var data = await client.DownloadStringAsync(element.ChecksumMD5, element.ContentId);
				bool taken = true;
				if (element.ContentId == ManagementDataKind)
				{
					var stammdaten = deserialize(data);
					// The extractor may drop the fields of other harvest years from the data, so it runs first.
					var kartei = await extractKartei(stammdaten);
					NewStammdatenAvailable(stammdaten);
					NewKarteiAvailable(kartei);
				}
				else
					taken = await Fetcher.Receive(element.ContentId, data);
				await client.SendStatusAsync(element.ChecksumMD5, element.ContentId, taken ? ContentStatus.Processed : ContentStatus.Rejected);
			}
			return queue.Count > 0;
		}

		protected override KopplungsGroup CreateKopplungsGroup(BrabeTia.IssueReporting.IssueTracking issueTracking, IAnalytics analytics)
		{
			return new KopplungsGroup(issueTracking, analytics, Translate.KopplungMitDesktop, Translate.Abmelden, Translate.LöschtLokaleDatenUndKopplung,
				string.Format(Translate.ZuletztAktualisiertAm + " {0}", LastStammdatenUpdate));
		}

		public override void Reset()
		{
			timer?.Clear();
			storage.Delete(PartnerKey);
			base.Reset();
		}

		/// <summary>
		/// Uploads each item's content to the paired desktop under one kind; published once the dispatcher has taken it.
		/// </summary>
		class DispatcherPublisher : ContentPublisher
		{
			readonly DesktopBackend backend;
			readonly string kind;

			public DispatcherPublisher(DesktopBackend backend, string kind) : base(null)
			{
				this.backend = backend;
				this.kind = kind;
			}

			protected override async Task<bool> Publish(IPublishableItem item)
			{
				var partner = Guid.Parse(backend.storage.Get(PartnerKey, (string)null));
				await DispatcherClient.CreateForContent(DispatcherUrl, backend.Credentials, backend.channel, partner).UploadStringAsync(kind, item.Content);
				return true;
			}
		}
	}
}
