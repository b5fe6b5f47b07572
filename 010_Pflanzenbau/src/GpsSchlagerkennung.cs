/*
 * Detects the field the vehicle is standing in while a crop booking runs and asks the user whether
 * to add it to the booking. The constructor wires three parts together: USB cable events,
 * TaskManagement start/stop callbacks and a repeating timer. Each timer tick resolves the GPS
 * position to a field and shows a Yes/No dialog for fields not yet on the form or rejected. The
 * screen is kept on only while a booking is active and the cable is plugged in. Dispose undoes the
 * subscriptions and resets the callbacks to no-ops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrabeTia;
using ManagementBase;
using Pflanzenbau.Data;
using PerpetualEngine;
using PerpetualEngine.Storage;


namespace Pflanzenbau
{
    public class GpsSchlagerkennung : IDisposable
    {
        private static SimpleStorage storage = SimpleStorage.EditGroup(nameof(GpsSchlagerkennung));
        private SimpleTimer timer;
        /// <summary>
        /// Static and public, so changing it affects timers started afterwards; default is one
        /// check every 10 seconds.
        /// </summary>
        public static TimeSpan TimerInterval = TimeSpan.FromSeconds(10);
        private bool IsTaskActive = false;
        private IUsbCableStateHandler usbCableStateHandler;

        /// <summary>
        /// Eine Liste von Schlägen, dessen bereits ein Fenster erscheint aber der Benutzer das schlag noch nicht entschieden hat, ob er es buchen will, oder verwerfen will, und während dieser Zeit die Gps Schlagerkennung das selbe Schlag wieder an den Fenster angibt.
        /// </summary>
        private static List<string> PendingFields { get; set; }
        /// <summary>
        /// Detection can only be offered while location services are enabled.
        /// </summary>
        public static bool CanBeActivated => LocationManager.IsLocationEnabled();

        public static bool IsActive
        {
            // Stored per storage group; an unset value means detection is on.
            get => storage.Get(nameof(GpsSchlagerkennung), true);
            set => storage.Put(nameof(GpsSchlagerkennung), value);
        }

        public GpsSchlagerkennung()
        {
            timer = SimpleTimer.Create();
            // Creating an instance resets the shared pending list, dropping entries left by an
            // earlier instance.
            PendingFields = new List<string>();
            try
            {
                usbCableStateHandler = Pelrenia.App.Api.InCab.ServiceProvider.Resolve<IUsbCableStateHandler>();
            }
            catch (NullReferenceException)
            {
                // If the USB handler cannot be resolved the constructor stops here, so no events,
                // task callbacks or timer are set up.
                return;
            }

            usbCableStateHandler.UsbCablePlugged += HandleScreenOnOff;
            usbCableStateHandler.UsbCableUnplugged += HandleScreenOnOff;
            // Sets the initial screen state before any booking is known, which keeps the screen-on
            // request off.
            HandleScreenOnOff();


            // These callbacks replace whatever TaskManagement had before; Dispose sets them back
            // to no-ops.
            TaskManagement.Instance.StartTask = OnStartTask;
            TaskManagement.Instance.StopTask = OnStopTask;

            TryStartTimer();
        }

        private async Task<bool> OnStartTask(PflanzenbauDokumentation buchung)
        {
            // After a 500 ms delay the timer start runs in the background, while the callback
            // returns true at once.
            Task.Run(async () =>
            {
                await Task.Delay(500);
                TryStartTimer();
            });
            return await Task.FromResult(true);
        }

        private async Task<bool> OnStopTask(PflanzenbauDokumentation buchung)
        {
            // Clearing the flag before HandleScreenOnOff releases the keep-screen-on request.
            IsTaskActive = false;
            timer.Clear();
            HandleScreenOnOff();
            return await Task.FromResult(true);
        }

        private void TryStartTimer()
        {
            if (!IsActive)
                return;

            // läuft eine Pflanzenbaubuchung?
            var buchung = SharedManagementApp.Instance.RunningTasks().FirstOrDefault() as PflanzenbauOffeneBuchung;
            // Only the first running task is checked, and only a PflanzenbauOffeneBuchung starts
            // detection.
            if (buchung == null)
                return;

            IsTaskActive = true;
            HandleScreenOnOff();

            // Liste im Notfall erstellen wenn Stillgelegung nach Updates noch drin war
            if (buchung.RejectedFieldsGpsSchlagerkennung == null)
                buchung.RejectedFieldsGpsSchlagerkennung = new List<string>();

            UIThread.Run(() =>
            {
                // The booking is captured here, so every tick works on the booking that was
                // running when the timer started.
                timer.Repeat(TimerInterval, () => CheckForFields(buchung));
            });
        }

        private async void CheckForFields(PflanzenbauOffeneBuchung buchung)
        {
            if (!IsActive)
                return;

            // Checks are skipped while the app is in the background, so no dialog is raised there.
            if (!BrabeTia.SharedApp.IsInForeground)
                return;

            var currentField = GetGpsSchlag();
            if (currentField == null)
                return;

            // A field the user answered No to is never asked about again for this booking.
            if (buchung.RejectedFieldsGpsSchlagerkennung.Contains(currentField.Id))
                return;

            // Fields already on the booking form are ignored, compared by Schlag id.
            if (buchung.EditForm.Schläge.Any(s => ((s.Data as Schlag)?.Id == currentField.Id)))
                return;

            await ResolveAddFieldToEditForm(buchung, currentField);
        }

        /// <summary>
        /// Das Schlag dem Feldliste wird hinzugefügt wenn der Benutzer mit "Ja" bestätigt.
        /// Wenn der Benutzer mit "Nein" reagiert wird das Schlag auf die Rejected-Liste eingetragen
        /// und beim Folgeschlag wird wieder die Frage gestellt. 
        /// </summary>
        private async Task ResolveAddFieldToEditForm(PflanzenbauOffeneBuchung buchung, Schlag schlag)
        {
            // Ticks keep arriving every interval while a dialog is open; the pending list stops a
            // second dialog for the same field.
            if (PendingFields.Contains(schlag.Id))
                return;
            PendingFields.Add(schlag.Id);

            BrabeTia.Sound.Beep();
            // Gibt es bereits eine Dialog?
            if (await BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.AutomatischeSchlagerkennung, String.Format(Translate.SchlagHinzufügen, schlag.Name), ManagementBase.Translate.Ja, ManagementBase.Translate.Nein).Confirmed())
            {
                // Yes adds the field as a reference to the booking form; No records it in the
                // booking's rejected list.
                buchung.EditForm.Schläge.AddToReferences(schlag.ToReference());
            }
            else
            {
                buchung.RejectedFieldsGpsSchlagerkennung.Add(schlag.Id);
            }

            // Removed after either answer, so a field that is still neither on the form nor
            // rejected could be asked about again.
            PendingFields.Remove(schlag.Id);
        }

        private Schlag GetGpsSchlag()
        {
            if (BrabeTia.LocationManager.LastPosition != null)
            {
                // The last known position is matched against the current fields; null comes back
                // when there is no fix or no field contains it.
                var currentField = SharedPflanzenbauApp.FindSchlag(DataRetriever.GetCurrentSchläge(), BrabeTia.LocationManager.LastPosition);
                if (currentField != null)
                    return currentField;
            }

            return null;
        }


        private async void HandleScreenOnOff()
        {
            // Both conditions are needed: a plugged cable alone, or an active booking alone,
            // leaves the screen-on request off.
            if (usbCableStateHandler.IsUsbPlugged && IsTaskActive)
            {
                await EnableKeepScreenOn();
            }
            else
            {
                await DisableKeepScreenOn();
            }
        }

        private async Task EnableKeepScreenOn()
        {
            // The request is made with this instance passed to EnableFor, and DisableFor takes the
            // same instance to release it.
            await BrabeTia.SharedApp.Screen.ScreenOnManager.EnableFor(this);
        }

        private async Task DisableKeepScreenOn()
        {
            await BrabeTia.SharedApp.Screen.ScreenOnManager.DisableFor(this);
        }


        public void Dispose()
        {
            timer.Clear();

            if (usbCableStateHandler != null)
            {
                usbCableStateHandler.UsbCablePlugged -= HandleScreenOnOff;
                usbCableStateHandler.UsbCableUnplugged -= HandleScreenOnOff;
            }

            // Replacing the callbacks with ones that simply return true stops task start and stop
            // from reaching this disposed instance.
            TaskManagement.Instance.StartTask = async x => await Task.FromResult(true);
            TaskManagement.Instance.StopTask = async x => await Task.FromResult(true);
            // Blocks until the screen-on request is released.
            DisableKeepScreenOn().Wait();
        }
    }
}
