/*
 * Downloads one data set step by step and hands new payloads to an import function, publishing
 * download and import operations on the message bus for the scheduler. The Date header of each
 * successful response is stored per updater id and sent as the timestamp of the next request, so
 * only changes since then are fetched. Clearing that date forces a full download. Subscribers to
 * UpdateAvailable receive each successful import result.
 */
using System;
using System.Net;
using PerpetualEngine.Storage;
using System.Threading.Tasks;

namespace ManagementBase.Backends
{
	public class FenriNiaUpdater : IDisposable
	{
		public readonly string Id;

        /// <summary>
        /// Starts with an empty delegate, so the event can be raised without a null check.
        /// </summary>
        public event Action<object> UpdateAvailable = delegate {};

		const string LastUpdateDateKey = "last_update_date";
        private readonly FenriNiaDownloader downloader;
        private readonly Func<string, object> importer;
        private readonly SimpleStorage storage;
        private bool isDisposed;
        /// <summary>
        /// Becomes false after a 503 response, which stops NeedsImmediateUpdate from asking for the
        /// short interval.
        /// </summary>
        private bool ServiceAvailable = true;

        public FenriNiaUpdater(string id, FenriNiaDownloader downloader, Func<string, object> convertToObject)
		{
			Id = id;

            this.downloader = downloader;
            this.importer = convertToObject;
			// The storage group is keyed by id, so two updaters with the same id share one last
			// update date.
			storage = SimpleStorage.EditGroup("FenriNiaUpdater_"+id);
		}

		public bool NeedsImmediateUpdate
		{
            get { 
                // True when no date is stored yet, meaning before the first successful download or
                // after a reset, unless the service last answered 503.
                return ServiceAvailable && ! storage.HasKey (LastUpdateDateKey); 
            }
		}

		public async Task Update () 
		{
            MessageBus.OperationStateChanged (new DownloadOperation (OperationState.GoingToStart, Id, string.Format(Translate.FenriNiaUpdaterStartedDownloading, Id)));

            // The blocking download runs on a worker thread. A null stored date makes the
            // downloader request the full resource.
            var result = await Task.Run(() => downloader.Download(storage.Get(LastUpdateDateKey, (string)null)));
            // If disposed meanwhile, nothing more is published or stored.
            if (isDisposed) return;

            ServiceAvailable = result.StatusCode != HttpStatusCode.ServiceUnavailable;

            // On failure the stored date is unchanged, so the next attempt repeats the same
            // request.
            if (!result.Success) {
                MessageBus.OperationStateChanged (
                    new DownloadOperation (OperationState.Error, Id, string.Format(Translate.FenriNiaUpdaterErrorDownloading, Id))
                    {
                        StatusCode = result.StatusCode
                    });
                return;
            }

            MessageBus.OperationStateChanged (
                new DownloadOperation (OperationState.Finished, Id, string.Format(Translate.FenriNiaUpdaterFinishedDownloading, Id))
                {
                    UpdateAvailable = result.Payload != null,
                    StatusCode = result.StatusCode
                });

            // A 304 response (null payload) or an empty Planbuchungen array only moves the stored
            // date forward, with no import event.
            if(result.Payload == null || (Id == FenriNiaBackendConstants.PlanbuchungsUpdaterId && result.Payload == "[]")) {
                storage.Put(LastUpdateDateKey, result.Date);
                return;
            }

            MessageBus.OperationStateChanged(new ImportOperation(OperationState.GoingToStart, Id, string.Format(Translate.FenriNiaUpdaterImportStarted, Id)));

            var importResult = await Import(result.Payload);
            if(isDisposed) return;

            ImportOperation importOperation = null;
            // A null result (the importer threw) or ImporterResult.Error gives an Error event, and
            // NoUdate gives Finished without data. Success or any other object gives Finished with
            // data and also raises UpdateAvailable.
            if (importResult != null)
            {
                if (importResult is ImporterResult)
                {
                    switch ((ImporterResult)importResult)
                    {
                        case ImporterResult.Error:
                            importOperation = new ImportOperation(OperationState.Error, Id, string.Format(Translate.FenriNiaUpdaterImportError, Id));
                            break;
                        case ImporterResult.NoUdate:
                            importOperation = new ImportOperation(OperationState.Finished, Id, string.Format(Translate.FenriNiaUpdaterImportFinished, Id));
                            break;
                        case ImporterResult.Success:
                            importOperation = new ImportOperation(OperationState.Finished, Id, string.Format(Translate.FenriNiaUpdaterImportFinished, Id))
                            {
                                Data = importResult
                            };
                            UpdateAvailable(importResult);
                            break;
                    }
                }
                else
                {
                    importOperation = new ImportOperation(OperationState.Finished, Id, string.Format(Translate.FenriNiaUpdaterImportFinished, Id))
                    {
                        Data = importResult
                    };
                    UpdateAvailable(importResult);
                }
            }
            else {
                importOperation = new ImportOperation(OperationState.Error, Id, string.Format(Translate.FenriNiaUpdaterImportError, Id));
            }

            MessageBus.OperationStateChanged(importOperation);

            // The date moves forward even after a failed import, so that payload is not requested
            // again.
            storage.Put(LastUpdateDateKey, result.Date);
		}

		public void ResetToInitialUpdate()
		{
			storage.Delete (LastUpdateDateKey);
		}

		public void Dispose()
		{
			// Disposal deletes the stored date, so a later updater with this id starts with a full
			// download.
			ResetToInitialUpdate ();
			isDisposed = true;
		}

		async Task<object> Import(string payload)
		{
			try 
			{
				// Any exception from the importer is caught and reported as a null result.
				return await Task.Run(() => importer(payload));
			}
			catch(Exception) 
			{
			}

			return null;
		}

        public DateTime LastUpdateDate
        {
            get
            {
                var lastUpdateDate = storage.Get(LastUpdateDateKey, (string)null);
                if (lastUpdateDate == null)
                {
                    return DateTime.MinValue;
                }

                try
                {
                    // Parses the stored Date header text; a missing or unreadable value gives
                    // DateTime.MinValue.
                    return DateTime.Parse(lastUpdateDate);
                }
                catch(Exception)
                {
                    return DateTime.MinValue;
                }
            }
            private set
            {
            }
        }
	}
}
