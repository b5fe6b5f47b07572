/*
 * Turns a RessourceList into an updater that uses the list's Id and imports downloaded payloads
 * through the list's Import method.
 */
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	public class FenriNiaRessourceListUpdater<T> : FenriNiaUpdater
	{
		public FenriNiaRessourceListUpdater (FenriNiaDownloader downloader, RessourceList<T> ressourceList) : base(ressourceList.Id, downloader, ressourceList.Import)
		{
		}
	}
}
