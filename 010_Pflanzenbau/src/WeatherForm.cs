/*
 * Form that shows a weekly weather forecast for a stored or last known position, with an action
 * that opens a full-screen meteogram. On every Show, UpdateContent picks the location and checks
 * network access. It then either swaps in an error label or restores the forecast and action, and
 * updates the forecast asynchronously. The chosen location is kept in a field, so the meteogram
 * action builds its URL from the same coordinates. A fixed position, stored as JSON in the
 * "Weather" storage group, overrides the device's last location.
 */
using System;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine.Location;
using RainometerLib;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using System.Globalization;
using Pflanzenbau;
using Pflanzenbau.Droid;
using System.Linq;

namespace Pflanzenbau
{
    public class WeatherForm : Form
    {
        ActionItem meteogramActionItem;
        PerpetualEngine.Location.Location location;
        WeeklyWeatherForecast weeklyWeatherForecast;
        LabelItem errorLabel;

        /// <summary>
        /// Static, so every WeatherForm instance reads and writes the same persisted group.
        /// </summary>
        static SimpleStorage storage = SimpleStorage.EditGroup("Weather");
        public static string MeteogramHost { get; set; } = "http://weather.farmportal.example";
        /// <summary>
        /// Filled by string.Format, with latitude in {0} and longitude in {1}.
        /// </summary>
        string meteogramBaseUrl => MeteogramHost + "/agro-meteogram/lat={0}&lon={1}";

        /// <summary>
        /// en-US formatting keeps a dot as the decimal separator, so 48.5 stays "48.5" in the URL
        /// even under a locale that writes "48,5".
        /// </summary>
        CultureInfo cultureInfo = new CultureInfo("en-US");


        private void ShowFullscreenMeteogram(string meteogramUrl)
        {
            var intent = new Android.Content.Intent(SharedApp.Context, typeof(MeteogramActivity));
            // NewTask lets StartActivity run from a context that is not an Activity.
            intent.AddFlags(Android.Content.ActivityFlags.NewTask);
            intent.PutExtra("meteogramUrl", meteogramUrl);
            SharedApp.Context.StartActivity(intent);
        }

        /// <summary>
        /// Determine whether we have network access
        /// Is the device connected to a network
        /// </summary>
        /// <returns>True if connected, false otherwise</returns>
        private bool IsNetworkAvailable()
        {
            var connectivityManager = (Android.Net.ConnectivityManager)SharedApp.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            var activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
            return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
        }

        readonly string locationFixedStorageKey = "IsLocationFixed";
        public SimplePosition FixedLocation
        {
            get
            {
                // Nothing stored, or an empty string, means there is no fixed position. Setting
                // null stores the JSON text "null", which deserializes back to null.
                var storedLocation = storage.Get<string>(locationFixedStorageKey);
                if (string.IsNullOrEmpty(storedLocation))
                {
                    return null;
                }
                else
                {
                    return JsonConvert.DeserializeObject<SimplePosition>(storedLocation);
                }
            }
            set
            {
                storage.Put(locationFixedStorageKey, JsonConvert.SerializeObject(value));
            }
        }

        public PerpetualEngine.Location.Location Location
        {
            get
            {
                // A fixed position takes priority over the device's last location, which may
                // itself be null.
                if (FixedLocation != null)
                {
                    return new PerpetualEngine.Location.Location (FixedLocation.Latitude, FixedLocation.Longitude);
                }
                return LocationManager.LastLocation;
            }
        }

        public WeatherForm()
            : base(Translate.WeatherForecast)
        {
            Icon = AppIcon.weather_dark;
            weeklyWeatherForecast = new WeeklyWeatherForecast();

            meteogramActionItem = new ActionItem("Meteo", ShowFullscreenMeteogram)
            {
                Icon = AppIcon.meteoblue_logo_white
            };

            errorLabel = new LabelItem("")
            {
                LongSummary = true
            };
            // Shows the forecast and the meteogram action before the first Show check runs.
            TryAddItems();

            Show += UpdateContent;
        }

        private async void UpdateContent()
        {
            location = Location;
            // The combined case is tested first, so that when both are missing one joint message
            // appears instead of only the location message.
            if (location == null && !IsNetworkAvailable())
            {
                ShowErrorMessage(Translate.LocationAndNetworkMissing);
                return;
            }
            if (location == null)
            {
                ShowErrorMessage(Translate.UserLocalizationMissing);
                return;
            }
            if (!IsNetworkAvailable())
            {
                ShowErrorMessage(Translate.WeatherForecastNetworkError);
                return;
            }
            TryAddItems();
            // The location was stored in the field before this await, so the meteogram action uses
            // these coordinates.
            await weeklyWeatherForecast.Update(location.Latitude, location.Longitude);
        }

        void TryAddItems()
        {
            // Each step checks before acting, so this can run on every Show without adding the
            // forecast or the action twice.
            if (this.Contains(errorLabel))
            {
                Remove(errorLabel);
            }

            if (!this.Contains(weeklyWeatherForecast))
            {
                Add(weeklyWeatherForecast);
            }
            if (!FormActionItems.Contains(meteogramActionItem))
            {
                FormActionItems.Add(meteogramActionItem);
            }
           
        }
        void ShowErrorMessage(string message)
        {
            // The form is emptied and the meteogram action removed, leaving only the error label.
            // TryAddItems reverses this on a later successful Show.
            Clear();
            errorLabel.Summary = message;
            FormActionItems.Remove(meteogramActionItem);
            Add(errorLabel);
        }

        void ShowFullscreenMeteogram()
        {
            // Does nothing while UpdateContent has stored no location.
            if (location == null)
            {
                return;
            }
            var meteogramUrl = string.Format(meteogramBaseUrl, location.Latitude.ToString(cultureInfo), location.Longitude.ToString(cultureInfo));
            ShowFullscreenMeteogram(meteogramUrl);
        }
    }
}
