/*
 * Builds request URLs for a weather service, a rain forecast service and a geocoding service from
 * a position or an address, and fetches each response body as a string. The three host properties
 * are static and settable, so changing one affects every later request to that service. Each
 * public method formats its URL and passes it to RequestDataAsync, which does the GET and returns
 * the body text.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace RainometerLib
{
	public static class Downloader
	{
		public static string WeatherHost { get; set; } = "http://api.wunderground.com";
		public static string RainHost { get; set; } = "http://forecast.example";
		public static string GeocodeHost { get; set; } = "http://maps.googleapis.com";

        #region [ Weather ]

        public static async Task<string> RequestWeatherDataAsync(SimplePosition position)
        {
			// Invariant culture keeps a period as the decimal separator, and 0.000000 pads to six
			// decimals, so a latitude of 52.5 becomes "52.500000".
			var url = string.Format(CultureInfo.InvariantCulture, WeatherHost + "/api/YOUR_WUNDERGROUND_API_KEY/conditions/q/{0:0.000000},{1:0.000000}.json", position.Latitude, position.Longitude);
            return await RequestDataAsync(url);
        }

        #endregion

        #region [ Rain ]

        public static async Task<string> RequestRainDataAsync(SimplePosition position)
        {
			var url = string.Format(CultureInfo.InvariantCulture, RainHost + "/v2/forecast.json?lat={0:0.000000}&lng={1:0.000000}", position.Latitude, position.Longitude);
            return await RequestDataAsync(url);
        }

        #endregion

        #region [ Location ]

        public static async Task<string> RequestLocationDataAsync(SimplePosition position)
        {
			// The language parameter is the current culture's two-letter name, such as "de" under
			// a German culture.
			var url = string.Format(CultureInfo.InvariantCulture, GeocodeHost + "/maps/api/geocode/json?latlng={0:0.000000},{1:0.000000}&sensor=true&language={2}", position.Latitude, position.Longitude, CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
            return await RequestDataAsync(url);
        }

		public static async Task<string> RequestAddressDataAsync(string address)
		{
			var url = GeocodeHost + "/maps/api/geocode/json?address=" + address;
			return await RequestDataAsync(url);
		}
        #endregion

        private static async Task<string> RequestDataAsync(string url)
        {
            using (var http = new HttpClient())
            {
                // GetAsync does not throw on an error status code, so an error response's body is
                // returned like any other.
                var response = await http.GetAsync(url);
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
