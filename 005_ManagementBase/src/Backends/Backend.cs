using System;
using System.Threading.Tasks;
using BrabeTia;
using BrabeTia.InputForm;
using BrabeTia.IssueReporting;
using ManagementBase.Data;
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	/// <summary>
	/// A source of master data and field records. It hands new data to the DataCenter, becomes the
	/// active backend through Authorized() and supplies its settings groups.
	/// </summary>
	public abstract class Backend
	{
		const string LastStammdatenUpdateKey = "LastStammdatenUpdate";
		readonly SimpleStorage backendStorage;
		KopplungsGroup kopplungsGroup;

		internal DataCenter DataCenter;

		protected Backend()
		{
			backendStorage = SimpleStorage.EditGroup("Backend_" + GetType().Name);
		}

		/// <summary>
		/// Publisher for finished documentations; null when the backend takes none.
		/// </summary>
		public virtual ContentPublisher CreatePublisher() => null;

		/// <summary>
		/// Publisher for master data created on the device; null when the backend takes none.
		/// </summary>
		public virtual ContentPublisher CreateStammdatenPublisher() => null;

		/// <summary>
		/// Starts whatever keeps the data current; the base has nothing to poll.
		/// </summary>
		public virtual void StartRecurringUpdates()
		{
			Report.BusinessLogic(this, "no recurring updates");
		}

		/// <summary>
		/// Login or start group shown in the settings while the backend is not active.
		/// </summary>
		public virtual GroupItem CreateConnectionGroup() => null;

		public virtual GroupItem CreateHowtoGroup() => null;

		public abstract bool IsAuthorized { get; }

		public virtual bool UpdateInProgress => false;

		public virtual void InitUpdaters(Kartei loadedKartei)
		{
		}

		/// <summary>
		/// Manual refresh; returns the text to show.
		/// </summary>
		public virtual Task<string> Refresh() => Task.FromResult(Translate.KeineNeuenDaten);

		protected virtual KopplungsGroup CreateKopplungsGroup(IssueTracking issueTracking, IAnalytics analytics)
		{
			return new KopplungsGroup(issueTracking, analytics, GetType().Name, Translate.Abmelden, Translate.LöschtLokaleDatenUndKopplung,
				string.Format(Translate.ZuletztAktualisiertAm + " {0}", LastStammdatenUpdate));
		}

		/// <summary>
		/// The "connected as" group with logout and sync, made on first use after activation.
		/// </summary>
		public KopplungsGroup KopplungsGroup =>
			kopplungsGroup ?? (kopplungsGroup = CreateKopplungsGroup(SharedManagementApp.Instance?.IssueTracking, SharedApp.Analytics));

		public DateTime LastStammdatenUpdate
		{
			get
			{
				var stored = backendStorage.Get(LastStammdatenUpdateKey, (string)null);
				return stored == null ? default(DateTime) : new DateTime(long.Parse(stored));
			}
		}

		/// <summary>
		/// Forgets the backend's own state; the DataCenter clears the shared data.
		/// </summary>
		public virtual void Reset()
		{
			backendStorage.Delete(LastStammdatenUpdateKey);
			kopplungsGroup?.Reset();
			kopplungsGroup = null;
		}

		/// <summary>
		/// Call after a successful login/start: the backend becomes the active one.
		/// </summary>
		protected void Authorized()
		{
			(DataCenter ?? SharedManagementApp.Instance.DataCenter).Activate(this);
		}

		protected void NewStammdatenAvailable(ManagementDataBase data)
		{
			if (data == null) return;
			backendStorage.Put(LastStammdatenUpdateKey, DateTime.Now.Ticks.ToString());
			(DataCenter ?? SharedManagementApp.Instance.DataCenter).ApplyStammdaten(data);
		}

		protected void NewKarteiAvailable(Kartei kartei)
		{
			if (kartei == null) return;
			(DataCenter ?? SharedManagementApp.Instance.DataCenter).Kartei = kartei;
		}
	}
}
