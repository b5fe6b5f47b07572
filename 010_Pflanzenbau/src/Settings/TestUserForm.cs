/*
 * Debug menu that gathers developer test actions on one form. It embeds the storage and app review
 * test forms. Its buttons navigate to the planned documentations segment, throw an exception or
 * send warnings to exercise error reporting, and schedule notifications with and without
 * replacement or with a deep link. Others show an alert after a delay, open a web page, inflate
 * the seed catalog with 37,000 dummy entries, and count plant protection resources from two
 * threads.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.AppReview;
using Pflanzenbau.Backend;
using Pflanzenbau.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pflanzenbau.Settings
{
    public class TestUserForm : Form
    {
        public TestUserForm() : base("Debugfunktionen")
        {
            Add(new TestSimpleStorageForm());
            Add(new InAppReviewForm());

            var switchButton = new ButtonItem("switch to planned");
            switchButton.Tapped += () =>
            {
                // SwitchTo runs first so Screen.Form is already the documentations overview; the cast
                // assumes that form is a SegmentForm, then selects its second segment.
                BrabeTia.SharedApp.Screen.SwitchTo(ManagementBase.Translate.Dokumentationen, true);
                (BrabeTia.SharedApp.Screen.Form as BrabeTia.InputForm.SegmentForm)?.SwitchToIndex(1);
            };
            
            Add(switchButton);
            
            var crashButton = new ButtonItem("Crash auslösen (Error Report Testen)");
            crashButton.Tapped += () =>
            {
                // Thrown inside the tap handler and not caught here, so it leaves the handler
                // unhandled.
                throw new NullReferenceException("Dies ist eine manuell ausgelöste 'NullReferenceException'");
            };
            Add(crashButton);

            var warningButton = new ButtonItem("Warnings auslösen");
            warningButton.Tapped += () =>
            {
                BrabeTia.Report.Warning("Dies ist eine manuell ausgelöste Warning");
                // The second call attaches an exception, so reports with and without exception
                // data can be compared.
                BrabeTia.Report.Warning("Dies ist eine manuell ausgelöste Warning mit Exeption", new System.Exception("WarningExeption"));
            };
            Add(warningButton);

            var notificationButton = new ButtonItem("Notification anzeigen");
            notificationButton.Tapped += () =>
            {
                Notification.Schedule("Test Notification", replace: true);
            };
            Add(notificationButton);

            // Both this button and the previous one use replace: true, so tapping one after the
            // other shows whether the second notification replaces the first; the next button uses
            // replace: false for contrast.
            var notificationButton2 = new ButtonItem("Andere Notification anzeigen");
            notificationButton2.Tapped += () =>
            {
                Notification.Schedule("Test andere Notification", replace: true);
            };
            Add(notificationButton2);

            var notificationButton3 = new ButtonItem("Notification anzeigen (replace=false)");
            notificationButton3.Tapped += () =>
            {
                Notification.Schedule("Notification, die nicht ersetzt wird", replace: false);
            };
            Add(notificationButton3);

            var notificationButton4 = new ButtonItem("Notification mit deeplink anzeigen");
            notificationButton4.Tapped += async () =>
            {
                // Schedules on the UI thread, with a deep link naming the planned documentations.
                await UIThread.Run(async () =>
                {
                    Notification.Schedule(ManagementBase.Translate.NeuePlanbuchungEmpfangen, replace: true, deepLink: "planned_documentations");
                });
            };
            Add(notificationButton4);

            var alertViewButton = new ButtonItem("Popup nach 5 Sekunden anzeigen");
            alertViewButton.Tapped += async () =>
            {
                // The 5000 ms delay leaves time to move to another screen before the alert
                // appears, which is the case the alert text asks about.
                await Task.Delay(5000);

                await UIThread.Run(async () =>
                {
                    // Errors from showing the alert are logged through Report.UIFlow instead of
                    // propagating out of the tap handler.
                    try
                    {
                        Report.UIFlow(this, "Will call ShowAlertMessage");
                        var confirmed = await BrabeTia.SharedApp.Screen.ShowAlertMessage("Überschrift", "Wird dies auch angezeigt, wenn man sich unter Android auf einer anderen Activity befindet?", "Ja", "Nein").Confirmed();
                        Report.UIFlow(this, $"ShowAlertMessage: {confirmed}");
                    }
                    catch (Exception e)
                    {
                        Report.UIFlow(this, $"ShowAlertMessage error: {e.Message}");
                    }
                });
            };
            Add(alertViewButton);
            Add(new ButtonItem("Open URL", () => Xamarin.Forms.Device.OpenUri(new Uri("http://www.zalmetra.com"))));

            Add(new ButtonItem("Generiere 37k Dummy-Sorten", Add37kDummySeeds));
            AddRessourListParallelLoadingFunctionallity();
        }

        /// <summary>
        /// Label 1 receives the count computed inside Task.Run, suffixed "a" and set back on the UI
        /// thread; label 2 receives the count computed directly on the tap, suffixed "b". Each tap
        /// appends again, so with 12 items two taps leave label 2 reading " 12b 12b".
        /// </summary>
        private void AddRessourListParallelLoadingFunctionallity()
        {
            var catalogDataLabel1 = new LabelItem("");

            var catalogDataLabel2 = new LabelItem("");
            var loadCatalogData = new ButtonItem("load catalog data from storage");
            loadCatalogData.Tapped += () =>
            {
                // Both counts read Content of this one instance, so the background read and the
                // direct read can overlap.
                var ressourceList = new MittelRessourceList("Pflanzenschutz");
                Task.Run(() =>
                {
                    var count = ressourceList.Content.Count();
                    BrabeTia.UIThread.Run(() =>
                    {
                        catalogDataLabel1.Name = $"{catalogDataLabel1.Name} {count}a";
                    });
                });
                // Runs on the tapping thread without waiting for the Task.Run above.
                catalogDataLabel2.Name = $"{catalogDataLabel2.Name} {ressourceList.Content.Count()}b";
            };
            Add(catalogDataLabel1);
            Add(catalogDataLabel2);
            Add(loadCatalogData);
        }

        /// <summary>
        /// Builds a new list from the current seeds plus the dummies and assigns it to Content in
        /// one replacement, so the catalog never holds a partial set.
        /// </summary>
        private static void Add37kDummySeeds()
        {
            var seeds = new List<Pflanzenbau.Data.Sorte>();
            seeds.AddRange(KatalogDaten.Sorten.Content);
            var fruchten = KatalogDaten.Sorten.Fruechte;
            // Every dummy needs a FruchtId and the unit of an existing seed, so without any fruit or
            // seed nothing is generated.
            if (!fruchten.Any() || !seeds.Any())
            {
                BrabeTia.SharedApp.Screen.ShowAlertMessage("Fehler", "Noch keine Früchte oder Sorten vorhanden");
                return;
            }
            Random r = new Random();
            // Each dummy gets fresh Id and UUID GUIDs, a name from "Seed 0" to "Seed 36999", the
            // first existing seed's unit and a random fruit; r.Next(count) yields 0 to count−1, so
            // every index is valid.
            for (int i = 0; i < 37000; i++)
            {
                seeds.Add(new Sorte {
                    Id = Guid.NewGuid().ToString(),
                    UUID = Guid.NewGuid().ToString(),
                    Name = $"Seed {i}",
                    EinheitSaatgut = KatalogDaten.Sorten.Content.First().EinheitSaatgut,
                    FruchtId = fruchten[r.Next(fruchten.Count())].Id });
            }
            KatalogDaten.Sorten.Content = seeds;
        }
    }
}
