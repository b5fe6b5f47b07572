/*
 * Tracks update timing and authorization state for one connection: the scheduler passes HTTP
 * status codes to it and reads the next update delay from it. An Unauthorized status sets a flag
 * and, on the first such status, shows a wrong-password alert that leads to the settings screen
 * and a reset form. OK or NotModified clears the flag. While the flag is set, the delay stays at
 * the regular five minutes and publishing is refused.
 */
using System;
using System.Linq;

namespace ManagementBase.Backends
{
    public class FenriNiaConnectionInformation : ConnectionInformation
    {
        /// <summary>
        /// Used while any updater still has no stored last update date, so first downloads follow
        /// within seconds rather than minutes.
        /// </summary>
        readonly TimeSpan initialUpdateInterval = TimeSpan.FromSeconds(5);
        readonly TimeSpan updateInterval = TimeSpan.FromMinutes(5);

        public FenriNiaUpdater[] Updaters { get; set; }

        /// <summary>
        /// Set by the scheduler when each update run ends. Null means no run yet, which makes the
        /// next delay 0.1 seconds.
        /// </summary>
        public DateTime? LastUpdate;
        private bool unauthorized;

        public void OnNewStatusCode(System.Net.HttpStatusCode statusCode)
        {
            if(statusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // Only the change into the unauthorized state shows the popup, so repeated 401
                // responses do not stack alerts.
                if (!unauthorized)
                {
                    unauthorized = true;
                    ShowPopup();
                }
            }

            if (statusCode == System.Net.HttpStatusCode.OK || statusCode == System.Net.HttpStatusCode.NotModified)
            {
                if (unauthorized)
                {
                    unauthorized = false;
                }
            }
        }

        async void ShowPopup()
        {
            var formGroup = BrabeTia.SharedApp.Screen.History;
            // The alert is skipped when the screen history is null or empty.
            if(formGroup?.Any() != true) { return; }

            await BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.WrongPasswordPopupTitle, Translate.WrongPasswordPopupText).Confirmed();

            await BrabeTia.UIThread.Run(async () =>
            {
                BrabeTia.SharedApp.Screen.SwitchTo(Translate.Einstellungen, true);

                var backend = SharedManagementApp.Instance.DataCenter.ActiveBackend;

                await System.Threading.Tasks.Task.Delay(200);

                BrabeTia.SharedApp.Screen.Form.Open(backend.KopplungsGroup.ResetForm);
            });
        }

        TimeSpan Interval
        {
            get
            {
                return NeedsImmediateUpdate ? initialUpdateInterval : updateInterval;
            }
        }

        bool NeedsImmediateUpdate
        {
            get { return Updaters.Any(u => u.NeedsImmediateUpdate); }
        }

        public TimeSpan IntervalRespectingLastUpdate
        {
            get
            {
                // Unauthorized takes priority over a missing LastUpdate, so retries stay at five
                // minutes.
                if (unauthorized)
                {
                    return updateInterval;
                }

                if (!LastUpdate.HasValue)
                {
                    return TimeSpan.FromSeconds(0.1);
                }

                // Example: with a 5 minute interval, a last update 2 minutes ago gives 3 minutes,
                // and one 6 minutes ago gives 0.1 seconds.
                var span = DateTime.Now - LastUpdate.Value;
                return span >= Interval ?
                        TimeSpan.FromSeconds(0.1) :
                        Interval - span;
            }
        }

        public override bool ShouldTryToPublish()
        {
            return !unauthorized;
        }
    }
}
