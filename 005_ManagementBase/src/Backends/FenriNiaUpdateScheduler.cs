/*
 * Runs all updaters one after another on a repeating timer and reports progress through the
 * message bus. Start subscribes to operation events and schedules the timer. Each Update clears
 * the timer, runs the updaters in order, publishes a final update operation, records LastUpdate on
 * the connection information and schedules again with the delay computed there. UpdateStateChanged
 * listens to download, import and update events, including those this class and its updaters
 * publish. It collects the error and updateAvailable flags, passes download status codes on, and
 * resets both flags when an update announces GoingToStart.
 */
using System;
using PerpetualEngine;
using System.Threading.Tasks;
using System.Linq;

namespace ManagementBase.Backends
{
    public class FenriNiaUpdateScheduler : IDisposable
    {
        public FenriNiaUpdater[] Updaters;
        /// <summary>
        /// Completed when an Update run finishes, so concurrent callers can await it instead of
        /// starting a second run.
        /// </summary>
        private TaskCompletionSource<bool> currentUpdate;

        SimpleTimer timer;
        private bool isDisposed;
        private bool enabled;
        public FenriNiaConnectionInformation ConnectionInformation;
        private bool updateAvailable;
        private bool error;

        public FenriNiaUpdateScheduler(FenriNiaConnectionInformation connectionInformation, params FenriNiaUpdater[] updaters)
        {
            Updaters = updaters;
            ConnectionInformation = connectionInformation;

            timer = SimpleTimer.Create();
            timer.DisableAutomaticBackgroundHandling();
        }

        public void Start()
        {
            // Prevents a second subscription to the message bus when Start is called repeatedly,
            // for example on every foreground event.
            if (enabled) return;

            MessageBus.OnOperationStateChanged += UpdateStateChanged;

            enabled = true;
            Schedule();

            Log("Started");
        }

        public void Stop()
        {
            MessageBus.OnOperationStateChanged -= UpdateStateChanged;

            enabled = false;
            ClearSchedule();

            Log("Stopped");
        }

        public bool UpdateRunning
        {
            get { return currentUpdate != null && !currentUpdate.Task.IsCompleted; }
        }

        public void UpdateStateChanged(Operation o)
        {
            if(o.Type == OperationType.Download)
            {
                var downloadOperation = o as DownloadOperation;
                // Errors are combined with OR, so one failing download marks the whole run as
                // failed.
                error = error || downloadOperation.State == OperationState.Error;

                // The GoingToStart event is published before any response exists, so only later
                // download events pass a status code on.
                if (downloadOperation.State != OperationState.GoingToStart)
                {
                    ConnectionInformation.OnNewStatusCode(downloadOperation.StatusCode);
                }
            }
            if (o.Type == OperationType.Import)
            {
                var importOperation = o as ImportOperation;
                error = error || importOperation.State == OperationState.Error;
                // An update counts as available once any import finishes with data.
                updateAvailable = updateAvailable || (importOperation.State == OperationState.Finished && importOperation.Data != null);
            }
            if (o.Type == OperationType.Update)
            {
                // The GoingToStart event published by Update resets both flags for the new run.
                // This only happens while the handler is subscribed, that is, after Start.
                if(o.State == OperationState.GoingToStart)
                {
                    updateAvailable = false;
                    error = false;
                }
            }
        }

        public async Task Update()
        {
            // Clearing the timer first keeps it from firing during the run; the finally block
            // schedules it again.
            ClearSchedule();

            // A second caller waits for the running update and returns without running another
            // one.
            if (UpdateRunning) 
            {
                await currentUpdate.Task;
                return;
            }

            try
            {
                currentUpdate = new TaskCompletionSource<bool>();

                Log("Running update");

                MessageBus.OperationStateChanged(new UpdateOperation(OperationState.GoingToStart, "update", Translate.FenriNiaUpdateSchedulerStartUpdate));

                foreach (var updater in Updaters)
                {
                    // Disposal stops the loop between updaters. An updater that is already running
                    // completes its download, but its own disposed check skips the steps after
                    // that.
                    if (isDisposed) break;

                    await Run(updater);
                }

            }
            catch (Exception e)
            {
                // An exception from any updater skips the remaining updaters. Run has already
                // attached the failing updater's id to it.
                error = true;
                MessageBus.OperationStateChanged(
                        new UpdateOperation(OperationState.Error, "update", Translate.FenriNiaUpdateSchedulerUpdateError)
                        {
                            UpdateAvailable = updateAvailable
                        });

                BrabeTia.Report.Warning(nameof(FenriNiaUpdateScheduler), e);
                BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.AktualisierungFehlgeschlagen, Translate.DerImportNeuHeruntergeladenerStammdatenIstFehlgeschlagen);
            }
            finally
            {
                // This is set even after a failure, so the next run is timed from now rather than
                // retried at once.
                ConnectionInformation.LastUpdate = DateTime.Now;

                Log("Finished update");

                if (!isDisposed)
                {
					// After an exception, error is also true here, so a second Error update
					// operation follows the one published in the catch block.
					var operationState = error ? OperationState.Error : OperationState.Finished;
					var message = error ? Translate.AktualisierungFehlgeschlagen : (updateAvailable ? Translate.AktualisierungErfolgreich : Translate.KeineNeuenDaten);

                    MessageBus.OperationStateChanged(
                        new UpdateOperation(operationState, "update", message)
                        {
                            UpdateAvailable = updateAvailable
                        });
                }

                // The run is released before rescheduling, so the UpdateRunning check in Schedule
                // sees it as finished.
                currentUpdate.TrySetResult(true);

                if (!isDisposed)
                {
                    Schedule();
                }
            }
        }

		public async Task<string> Refresh()
		{
			await Update ();

			// The returned text follows the flags left by the finished run: error first, then new
			// data, otherwise no new data.
			if (error) {
				return Translate.AktualisierungFehlgeschlagen;
			}

			if (updateAvailable) {
				return Translate.AktualisierungErfolgreich;
			}

			return Translate.KeineNeuenDaten;
		}

		public virtual void Dispose () 
		{
			ClearSchedule ();
			MessageBus.OnOperationStateChanged -= UpdateStateChanged;

			// Disposing the updaters also deletes their stored last update dates, so a new
			// scheduler starts with full downloads.
			Updaters.ForEach (u => u.Dispose ());

			isDisposed = true;
		}

        async Task Run(FenriNiaUpdater updater)
        {
            try
            {
                await updater.Update();
            }
            catch (Exception exception)
            {
                // Tags the exception with the updater id and rethrows it to the catch block in
                // Update.
                exception.Data["Details"] = "Error during update with id: "+updater.Id;
                throw;
            }
        }

        void Schedule()
        {
            // Nothing is scheduled while stopped or while a run is in progress; a running update
            // schedules again when it ends.
            if (!enabled) return;

            if (UpdateRunning) return;

            var interval = ConnectionInformation.IntervalRespectingLastUpdate;

            Log(String.Format("Scheduling update with interval {0}", interval));

            // Each firing runs Update, which clears this timer and schedules again from the
            // current state, so the delay is recomputed after every run.
            timer.Repeat(interval, async() => {await Update();}, forceMainThread:false);
        }

        void ClearSchedule()
        {
            timer.Clear();
        }

        private void Log(string message)
        {
            BrabeTia.Report.NetworkCommunication(this, message);
        }

        public DateTime LastUpdateDate
        {
            get
            {
                // Returns the oldest updater date, or DateTime.MinValue if any updater has no
                // valid stored date.
                return Updaters.Min(u => u.LastUpdateDate);
            }
        }
    }
}
