using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ManagementBase.Backends;
using ManagementBase.Data;
using ManagementBase.DataLoading;
using Newtonsoft.Json;

namespace ManagementBase
{
	/// <summary>
	/// Owns the backends and picks the active one (the authorized one), keeps the current master
	/// data and field records (stored in files), and feeds the publishers of the active backend.
	/// </summary>
	public class DataCenter
	{
		readonly ManagementDataPersistence managementDataPersistence;
		readonly FieldCardPersistence fieldCardPersistence;
		readonly ForwardingPublisher dokumentationsPublisher;
		Kartei kartei;

		public List<Backend> Backends { get; }

		public Backend ActiveBackend { get; private set; }

		/// <summary>
		/// Sends master data created on the device through the active backend.
		/// </summary>
		public ContentPublisher StammdatenPublisher { get; }

		public event Action ResetComplete = delegate { };

		public DataCenter(List<Backend> backends, ManagementDataPersistence managementDataPersistence, FieldCardPersistence fieldCardPersistence)
		{
			Backends = backends;
			this.managementDataPersistence = managementDataPersistence;
			this.fieldCardPersistence = fieldCardPersistence;
			foreach (var backend in backends)
				backend.DataCenter = this;
			ActiveBackend = backends.FirstOrDefault(b => b.IsAuthorized);
			StammdatenPublisher = new ForwardingPublisher(this, b => b.CreateStammdatenPublisher());
			dokumentationsPublisher = new ForwardingPublisher(this, b => b.CreatePublisher());
			dokumentationsPublisher.ItemPublished += item => FinishedDocumentations.Instance?.Update(item as PublishableForm);
		}

		/// <summary>
		/// The field records; setting them stores them and tells the MessageBus.
		/// </summary>
		public Kartei Kartei
		{
			get => kartei;
			set
			{
				kartei = value;
				if (value != null)
					fieldCardPersistence.StoreKartei(JsonConvert.SerializeObject(value));
				MessageBus.NewKartei(value);
			}
		}

		/// <summary>
		/// Loads the stored data and starts the active backend and the publishers.
		/// </summary>
		public void Start()
		{
			dokumentationsPublisher.Source = FinishedDocumentations.Instance;
			if (FinishedDocumentations.Instance != null)
				FinishedDocumentations.Instance.Added += f => dokumentationsPublisher.Publish();
			MessageBus.OnOperationStateChanged += o =>
			{
				if (o is UpdateOperation && o.State == OperationState.Finished)
					PublishAll();
			};
			if (ActiveBackend != null)
				StartActiveBackend(true);
		}

		void StartActiveBackend(bool loadStoredData)
		{
			if (loadStoredData)
			{
				if (managementDataPersistence.HasManagementData)
					ManagementDataStash.Data = managementDataPersistence.OpenFromFile();
				ManagementDataStash.NewStammdatenCache?.Apply(ManagementDataStash.Data);
				if (fieldCardPersistence.HasKartei)
					kartei = fieldCardPersistence.OpenFromFile();
				if (ManagementDataStash.Data != null)
					MessageBus.NewStammdaten(ManagementDataStash.Data);
				if (kartei != null)
					MessageBus.NewKartei(kartei);
			}
			ActiveBackend.InitUpdaters(kartei);
			ActiveBackend.StartRecurringUpdates();
			PublishAll();
		}

		/// <summary>
		/// Makes the backend the active one; the data of a previously active backend is dropped.
		/// </summary>
		internal void Activate(Backend backend)
		{
			if (ActiveBackend == backend) return;
			if (ActiveBackend != null)
				Deactivate();
			ActiveBackend = backend;
			StartActiveBackend(false);
		}

		/// <summary>
		/// Runs the new master data through the on-device cache and the fix-ups, stores it and tells
		/// the MessageBus.
		/// </summary>
		internal void ApplyStammdaten(ManagementDataBase data)
		{
			var cache = ManagementDataStash.NewStammdatenCache;
			cache?.Apply(data);
			ManagementDataStash.Data = data;
			cache?.DeleteNotExistingRessources(data);
			cache?.RewriteIds();
			DataRetriever.Extensions.ForEach(e => e.OnNewStammdaten(data));
			managementDataPersistence.StoreStammdaten(JsonConvert.SerializeObject(data));
			MessageBus.NewStammdaten(data);
			cache?.UpdateBuchungen();
		}

		/// <summary>
		/// Manual refresh of the active backend, then a publishing round.
		/// </summary>
		public async void ManuellRefresh()
		{
			if (ActiveBackend == null) return;
			BrabeTia.Report.BusinessLogic(this, await ActiveBackend.Refresh());
			PublishAll();
		}

		/// <summary>
		/// Logout: resets the active backend and deletes all local data of it.
		/// </summary>
		internal void Reset()
		{
			if (ActiveBackend != null)
				Deactivate();
		}

		void Deactivate()
		{
			var backend = ActiveBackend;
			ActiveBackend = null;
			backend.Reset();

			ManagementDataStash.Data = null;
			ManagementDataStash.ImportError = false;
			Kartei = null;
			managementDataPersistence.Clear();
			fieldCardPersistence.Clear();
			var app = SharedManagementApp.Instance;
			foreach (var state in app?.OpenDocumentations?.ToList() ?? new List<BuchungsState>())
				app.OpenDocumentations.Remove(state.Id);
			app?.Planbucher?.Clear();
			FinishedDocumentations.Instance?.Clear();

			MessageBus.ResetKopplung();
			ResetComplete();
		}

		void PublishAll()
		{
			StammdatenPublisher.Publish();
			dokumentationsPublisher.Publish();
		}

		/// <summary>
		/// Sends through the publisher that the active backend supplies (made once per backend).
		/// </summary>
		class ForwardingPublisher : ContentPublisher
		{
			readonly DataCenter dataCenter;
			readonly Func<Backend, ContentPublisher> create;
			readonly Dictionary<Backend, ContentPublisher> publishers = new Dictionary<Backend, ContentPublisher>();

			public ForwardingPublisher(DataCenter dataCenter, Func<Backend, ContentPublisher> create) : base(null)
			{
				this.dataCenter = dataCenter;
				this.create = create;
			}

			ContentPublisher Target
			{
				get
				{
					var backend = dataCenter.ActiveBackend;
					if (backend == null) return null;
					lock (publishers)
					{
						if (!publishers.TryGetValue(backend, out var publisher))
							publishers[backend] = publisher = create(backend);
						return publisher;
					}
				}
			}

			internal override bool CanPublish => Target?.CanPublish == true;

			protected override Task<bool> Publish(IPublishableItem item)
			{
				var target = Target;
				return target == null ? Task.FromResult(false) : PublishVia(target, item);
			}
		}
	}
}
