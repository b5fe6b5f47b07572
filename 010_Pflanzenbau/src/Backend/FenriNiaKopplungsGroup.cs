/*
 * Builds the settings group shown while logged in, with a manual sync button, a password change
 * field and a last-synchronised summary. Setup, called from the constructor, subscribes to
 * operation state changes and starts a 60-second timer that refreshes the summary text. Reset must
 * be called to undo both. Update operations reported on the message bus drive the header: a
 * finished update clears it and refreshes the date, and an error shows the sync error message.
 */
using System;
using BrabeTia;
using BrabeTia.InputForm;
using BrabeTia.IssueReporting;
using ManagementBase;
using ManagementBase.Backends;
using PerpetualEngine;

namespace Pflanzenbau.Backend
{
    public class FenriNiaKopplungsGroup : KopplungsGroup
    {
        private readonly FenriNiaBackend backend;
        private readonly FenriNiaCredentials credentials;
        private SimpleTimer timer;

        /// <summary>
        /// The base summary text is formatted once here from the backend's last master-data update;
        /// later refreshes come from UpdateLastSyncDate.
        /// </summary>
        public FenriNiaKopplungsGroup(FenriNiaPflanzenbauBackend backend, IssueTracking issueTracking, IAnalytics analytics, FenriNiaCredentials credentials) : base(issueTracking, analytics, backend.Username, ManagementBase.Translate.Abmelden, ManagementBase.Translate.LöschtLokaleDatenUndAnmeldedaten, string.Format(ManagementBase.Translate.ZuletztAktualisiertAm + " {0}", backend.LastStammdatenUpdate))
        {
            this.backend = backend;
            this.credentials = credentials;
            Setup();
            AddManuelleAktualisierung();
            AddPasswortEntries();
        }

        public void Setup()
        {
            // The handler stays subscribed until Reset removes it; without Reset the group keeps
            // receiving operation events.
            MessageBus.OnOperationStateChanged += CheckUpdateStatus;
            timer = SimpleTimer.Create.Invoke();
            timer.Repeat(TimeSpan.FromSeconds(60), UpdateLastSyncDate, false);
        }

        public override void Reset()
        {
            base.Reset();

            MessageBus.OnOperationStateChanged -= CheckUpdateStatus;
            // Stops the repeating summary refresh that Setup started.
            timer.Clear();
        }

        private void AddPasswortEntries()
        {
            var passwordEntry = new TextItem(Translate.ChangePasswordHintText, false) { Autocorrect = false, Autocapitalize = false };

            var passwordButton = new ButtonItem(Translate.ChangePasswordApplyText);
            passwordButton.Tapped = async () =>
            {
                // Trailing whitespace is cut; an empty or whitespace-only entry changes nothing
                // and shows no popup.
                string password = passwordEntry.Value?.TrimEnd();

                if (!string.IsNullOrEmpty(password))
                {
                    credentials.ChangePassword(password);
                    // The field is cleared before the confirmation popup, so the new password is
                    // not left visible.
                    passwordEntry.Value = "";
                    await SharedApp.Screen.ShowAlertMessage(Translate.PasswordAppliedPopupTitle, Translate.PasswordAppliedPopupText).Confirmed();
                }
            };

            // These items are added to ResetForm rather than to this group directly.
            ResetForm.Add(passwordEntry);
            ResetForm.Add(passwordButton);
        }

        private void AddManuelleAktualisierung()
        {
            var aktualisierungsButton = new ButtonItem(Translate.synchronisieren);
            Add(aktualisierungsButton);

            aktualisierungsButton.Tapped += async () =>
            {
                HeaderShowsError = false;
                // The header shows the running message at once; CheckUpdateStatus replaces it when
                // the update operation finishes or fails.
                Header = Translate.SynchronisierungLäuft;
                await backend.UpdateScheduler.Update();
                // Logged only after the awaited update returns, with origin "settings" to tell it
                // apart from other sync triggers.
                SharedApp.Analytics.LogEvent("manual_sync", new System.Collections.Generic.Dictionary<string, object> { { "origin", "settings" } });
            };
        }

        private void UpdateLastSyncDate()
        {
            // ActionItem can still be null when the timer or an operation event fires, so the
            // summary update is skipped then.
            if (ActionItem != null)
            {
                ActionItem.Summary = backend.UpdateScheduler.LastUpdateDate.ToPastTimeString();
            }
        }

        private void CheckUpdateStatus(Operation o)
        {
            // Only update operations change the header; any other operation type is ignored.
            if(!(o is UpdateOperation operation))
            {
                return;
            }
            if (operation.State == OperationState.Finished)
            {
                UpdateLastSyncDate();
                HeaderShowsError = false;
                Header = "";
            }
            if (operation.State == OperationState.Error)
            {
                HeaderShowsError = true;
                Header = Translate.FehlerBeiDerSynchronisation;
            }
        }
    }
}
