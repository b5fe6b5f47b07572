using System;
using System.Linq;
using PerpetualEngine.Storage;

namespace ManagementBase
{
	/// <summary>
	/// Outbox and history of finished documentations, stored in the group "FinishedDocumentations".
	/// </summary>
	public class FinishedDocumentations : PersistentList<PublishableForm>, IPublishingSource
	{
		public const string GroupName = "FinishedDocumentations";

		public static FinishedDocumentations Instance { get; private set; }

		public event Action<PublishableForm> Added = delegate { };

		public FinishedDocumentations() : base(GroupName)
		{
			Instance = this;
		}

		/// <summary>
		/// Added is raised for a new documentation only, not when a stored one is replaced (Update).
		/// </summary>
		public override void Add(PublishableForm form)
		{
			var isNew = !Contains(form.Id);
			base.Add(form);
			if (isNew)
				Added(form);
		}

		/// <summary>
		/// The unsent documentation whose last failed attempt lies furthest back.
		/// </summary>
		public IPublishableItem NextItemToSend => this.Where(f => !f.IsPublished).OrderBy(f => f.LastFaildPublishing).FirstOrDefault();
	}

	/// <summary>
	/// Versioned clean-up of the stored finished documentations, run once per version at start.
	/// </summary>
	public class FinishedDocumentationCleaner
	{
		const int CurrentVersion = 3;
		const string VersionKey = "finishedDocumentations";

		public void Clean()
		{
			var persistence = SimpleStorage.EditGroup("persistenceVersion");
			for (int version = persistence.Get(VersionKey, 1) + 1; version <= CurrentVersion; version++)
				HandleVersion(version);
			persistence.Put(VersionKey, CurrentVersion);
		}

		protected virtual void HandleVersion(int version)
		{
			BrabeTia.Report.BusinessLogic(this, $"no clean-up step for version {version}");
		}
	}
}
