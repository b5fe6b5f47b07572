/*
 * Builds the crop app's settings screen on top of the shared settings form. It adds headlines and
 * items for coupling, booking suggestions, GPS field detection, field-card sorting, map target and
 * a fixed weather location, then each active plugin's settings and an about entry. Each item
 * starts from its stored setting, and its change handler writes straight back to that setting. The
 * weather-location item reads and writes FixedLocation on the weather root form. Each time the
 * screen is shown, that checkbox is synced again, or GPS detection and the fixed location are
 * cleared if location services are off.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine;
using RainometerLib;

namespace Pflanzenbau
{
    public class PflanzenbauEinstellungsForm : ManagementBase.EinstellungsForm
    {
        /// <summary>
        /// Looked up on every access. The "as" cast yields null if the root form found under that
        /// title is not a WeatherForm.
        /// </summary>
        private WeatherForm WeatherForm { get{ return SharedApp.Screen.GetRootForm(Translate.WeatherForecast) as WeatherForm;}}

        /// <summary>
        /// Kept as fields so the Show handler and change callbacks can update the items after
        /// construction.
        /// </summary>
        SingleSelectionItem schlagkartenSortierungSelection;
        SingleSelectionItem schlagAuswahlAktion;
        SelectableItem fixedLocation;
        SelectableItem gpsSchlagerkennung;

        /// <summary>
        /// The order of these calls sets the order of sections on screen.
        /// </summary>
        public PflanzenbauEinstellungsForm()
        {
            AddKopplungsGroup();

            AddHeadline(ManagementBase.Translate.Dokumentationen);
            AddVorauswahlFilter();
            AddGpsSchlagerkennung();

            AddHeadline(Translate.Schlagkartei);
            AddSchlagkartenSortierung();

            AddHeadline(Translate.Karte);
            AddMapTarget();

            AddHeadline(Translate.WeatherForecast);
            AddFixedWeatherLocation();

            // Settings of every active documentation plugin are appended after the weather
            // section.
            DokumentationsForm.Plugins.GetActive().ForEach(p => AddAll(p.Settings));

            AddAboutThisApp();
            Show += () =>
            {
                if (LocationManager.IsLocationEnabled())
                {
                    // Re-applies the stored state. With a saved location it refreshes the summary,
                    // and without one it clears it.
                    SetFixedLocation(WeatherForm.FixedLocation != null);
                }
                else
                {
                    // With location services off, GPS detection is switched off in the stored
                    // setting as well as unchecked.
                    GpsSchlagerkennung.IsActive = false;
                    gpsSchlagerkennung.Selected = false;
                    fixedLocation.Selected = false;
                }
            };


        }

        void AddSchlagkartenSortierung()
        {
            var options = new List<SelectableItem>
            {
                new SelectableItem(Translate.nachName, SchlagSortierung.Option.ByName.ToString()),
                new SelectableItem(Translate.nachNummer, SchlagSortierung.Option.ByNumber.ToString())
            };

            schlagkartenSortierungSelection = new SingleSelectionItem(Translate.Sortierung, options);
            // Options carry the enum name as Data, so the stored value is selected by its ToString
            // form.
            schlagkartenSortierungSelection.Select(SharedPflanzenbauApp.SchlagSortierung.Value.ToString());
            Add(schlagkartenSortierungSelection);

            schlagkartenSortierungSelection.ValueChanged += SchlagSortierungChanged;
        }

        void SchlagSortierungChanged(SelectableItem s)
        {
            // Parses the enum name stored in Data back into the option and persists it at once.
            var option = (s.Data as string).ToEnum<SchlagSortierung.Option>();
            SharedPflanzenbauApp.SchlagSortierung.Value = option;
        }

        void AddMapTarget()
        {
            var options = new List<SelectableItem>
            {
                new SelectableItem(Translate.Karteikarte, MapDestination.Option.Karteikarte.ToString()),
                new SelectableItem(Translate.NeueDokumentation, MapDestination.Option.Dokumentation.ToString())
            };
            schlagAuswahlAktion = new SingleSelectionItem(Translate.Schlagauswahl, options);
            schlagAuswahlAktion.Select(MapDestination.Value.ToString());

            Add(schlagAuswahlAktion);
            schlagAuswahlAktion.ValueChanged += SchlagAuswahlActionChanged;
        }

        void SchlagAuswahlActionChanged(SelectableItem m)
        {
            MapDestination.Value = (m.Data as string).ToEnum<MapDestination.Option>();
        }



        void AddFixedWeatherLocation()
        {
            fixedLocation = new SelectableItem(Translate.WetterstandortFixieren, SelectableItem.SelectionStyle.CheckBox)
            {
                LongSummary = true

            };

            // The checkbox starts checked only if the weather form already holds a fixed location.
            fixedLocation.Selected = WeatherForm.FixedLocation != null;

            fixedLocation.SelectionChanged += async (s) =>
            {
                if (s.Selected)
                {
                    // Checking only sticks if location is available. Otherwise the box is
                    // unchecked again.
                    if(await IsFixedLocationAllowed())
                    {
                        SetFixedLocation(true);
                    }
                    else
                    {
                        fixedLocation.Selected = false;
                    }
                }
                else
                {
                    SetFixedLocation(false);
                }
            };

            Add(fixedLocation);
        }

        /// <summary>
        /// Returns false once the user has confirmed a platform-specific alert about disabled
        /// location. It returns true without a prompt if location is enabled.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsFixedLocationAllowed()
        {
            if(!LocationManager.IsLocationEnabled())
            {
                if (We.Are.iOS)
                {
                    await SharedApp.Screen.ShowAlertMessage(BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassIhrePositionVerwendenDarfEinstellungenDatenschutzOrtungsdienste).Confirmed();
                }
                else if (We.Are.Android)
                {
                    await SharedApp.Screen.ShowAlertMessage(BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassStandortVerwendetWerdenDarf).Confirmed();
                }
                else
                {
                    await SharedApp.Screen.ShowAlertMessage("Fehler", "Position unbekannt", "Ok").Confirmed();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fixing reuses any existing fixed position, or else takes the last known device location.
        /// It shows the position as the item's summary.
        /// </summary>
        async void SetFixedLocation(bool isLocationFixed)
        {
            if (isLocationFixed)
            {
                try
                {
                    // The item is disabled while the position is read and re-enabled in finally,
                    // even when an exception occurs.
                    fixedLocation.Enabled = false; 
                    var position = WeatherForm.FixedLocation ?? new SimplePosition(LocationManager.LastLocation.Latitude, LocationManager.LastLocation.Longitude);
                    fixedLocation.Summary = position.ToString();
                    WeatherForm.FixedLocation = position;
                }
                catch(System.Exception)
                {
                    // Any failure, such as an unreadable last location, leaves the box unchecked.
                    fixedLocation.Selected = false;
                }
                finally
                {
                    fixedLocation.Enabled = true;
                }
            }
            else
            {
                // Unfixing empties the summary and removes the weather form's fixed location.
                fixedLocation.Summary = "";
                WeatherForm.FixedLocation = null;
            }
        }

        void AddVorauswahlFilter()
        {
            var forgotten = new SelectableItem(Translate.Buchungsvorschläge, SelectableItem.SelectionStyle.CheckBox);
            // The checkbox mirrors Buchungsvorschlaege.IsActive directly in both directions.
            forgotten.Selected = Buchungsvorschlaege.IsActive;
            forgotten.SelectionChanged += (item) => { Buchungsvorschlaege.IsActive = item.Selected; };
            Add(forgotten);
        }

        /// <summary>
        /// Unchecking always deactivates. Checking activates only if CanBeActivated. Otherwise the
        /// box is reverted, with an alert on iOS or Android and no alert on other platforms.
        /// </summary>
        protected void AddGpsSchlagerkennung()
        {
            gpsSchlagerkennung = new SelectableItem(Translate.GpsSchlagerkennung, SelectableItem.SelectionStyle.CheckBox)
            {
                Selected = GpsSchlagerkennung.IsActive,
            };

            gpsSchlagerkennung.SelectionChanged += (a) =>
            {
                if (!gpsSchlagerkennung.Selected)
                {
                    GpsSchlagerkennung.IsActive = false;
                    return;
                }
                if (GpsSchlagerkennung.CanBeActivated)
                {
                    GpsSchlagerkennung.IsActive = true;
                    return;
                }
                if(We.Are.iOS)
                {
                    SharedApp.Screen.ShowAlertMessage(BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassIhrePositionVerwendenDarfEinstellungenDatenschutzOrtungsdienste);
                }
                else if (We.Are.Android)
                {
                    SharedApp.Screen.ShowAlertMessage(BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassStandortVerwendetWerdenDarf);
                }
                gpsSchlagerkennung.Selected = false;
            };
            
            Add(gpsSchlagerkennung);
        }
    }
}
