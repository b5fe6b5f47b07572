/*
 * Updater for a resource list that clears its stored last update date once, forcing a full
 * download, when the stored persistence version for "sortenUpdater" is below 2, and then records
 * version 2.
 */
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	public class SortenUpdater<T> : FenriNiaRessourceListUpdater<T>
	{
		public SortenUpdater (FenriNiaDownloader downloader, RessourceList<T> ressourceList) : base(downloader, ressourceList)
		{
			HandleDifferentPersistenceVersions();
		}

		private void HandleDifferentPersistenceVersions()
		{
			const string persistenceVersionKey = "persistenceVersion";
			const string sortenUpdaterKey = "sortenUpdater";

			var persistenceVersionStorage = SimpleStorage.EditGroup(persistenceVersionKey);
			// A missing entry counts as version 1, so the reset also happens on first
			// construction.
			var sortenUpdaterPersistenceVersion = persistenceVersionStorage.Get(sortenUpdaterKey, 1);
			const int newPersistenceVersion = 2;

			if (sortenUpdaterPersistenceVersion < newPersistenceVersion) 
			{
				BrabeTia.Report.BusinessLogic (this, "Resetting LastUpdateDate");
				ResetToInitialUpdate();
			}
			persistenceVersionStorage.Put(sortenUpdaterKey, newPersistenceVersion);
		}
	}
}
