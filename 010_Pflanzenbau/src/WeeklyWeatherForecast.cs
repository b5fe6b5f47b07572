/*
 * Shows a seven-day weather forecast for a location as an HTML block inside a group item. Update
 * puts the coordinates into the forecast URL, FetchWeatherAsync downloads JSON, and
 * CreateForecastDays maps each entry of its "forecast" array to a Day. CreateHtmlTable and
 * CreateDayHtmlColumn then render one column per day, and CreateHtmlDocument wraps that with the
 * style sheet before it replaces the previous HtmlItem. Any failure along this chain ends as a
 * null table, and the header then shows an error text while the displayed forecast stays as it
 * was. PictogramMapper turns the service's pictogram codes into image file names.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PerpetualEngine.Location;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Pflanzenbau
{
    public class WeeklyWeatherForecast : GroupItem
    {
        private Location lastLocation;
        /// <summary>
        /// Currently displayed forecast; it is replaced only after a table was built.
        /// </summary>
        private HtmlItem htmlItem;

        /// <summary>
        /// Embedded in every generated document; its day, date, idayPictogram, precipitation and
        /// amountPrecipitationIcon rules style the classes that CreateDayHtmlColumn emits.
        /// </summary>
        private const string WeatherTableStyle = @"

body{
    background-color: #062845;
}

div {
    text-align:center; 
    vertical-align:middle;
    background-color: #062845;
    font-family: Arial,Helvetica,sans-serif;
    color: #dfdfdf;
    padding-top: .2em;
    padding-bottom: .2em;
}

.precipitation {
    color: #469ad9;

}

.date {
    font-weight: bold;
    font-size: 1.2em;
}

.idayPictogram {
    width: 48px;
    height: 48px;
    padding-left: .4em;
    padding-right: .4em;
    background-color: #70b1e2;
}

.day{
    float: left;
    padding: .3em 0;
    margin: 0 1px;
    font-size: 0.8em;
}
 
@font-face {
    font-family: meteoblueFont;
    src: url('meteoblue_pictofont_rev5.ttf') format('truetype');
}

.amountPrecipitationIcon:before {
    font-family: meteoblueFont;
    content: ""\00e016"";
    color: #469ad9;
}

.precipitationProbabilityIcon:before {
    font-family: meteoblueFont;
    content: ""\00e019"";
    color: #469ad9;
}";

        /// <summary>
        /// Static, so setting it changes the server for every instance.
        /// </summary>
        public static string Host { get; set; } = "http://weather.zalmetra.example";
        private string weatherForecastSevenDayBaseUrl => Host + "/weekly-forecast/lat={0}&lon={1}";

        /// <summary>
        /// Fixed culture for the coordinates, so 48.5 goes into the URL as "48.5" even where the
        /// device culture would write "48,5".
        /// </summary>
        private CultureInfo cultureInfo = new CultureInfo("en-US");

        public WeeklyWeatherForecast() : base(Translate.WeeklyWeatherForecast)
        {
            HeaderShowsError = true;
        }

        public async Task Update(double latitude, double longitude)
        {
            lastLocation = new Location(latitude, longitude);

            // Clears any earlier error text before the new attempt.
            Header = "";
            var weatherForecastSevenDayUri = new Uri(string.Format(weatherForecastSevenDayBaseUrl,
                lastLocation.Latitude.ToString(cultureInfo),
                lastLocation.Longitude.ToString(cultureInfo)));

            // Null whenever any step fails. A WebException makes FetchWeatherAsync return null,
            // and the null JSON then fails in CreateForecastDays. Its null list throws in
            // CreateHtmlTable, and GetWeatherHtmlTable's catch turns that into null.
            var htmlTable = await GetWeatherHtmlTable(weatherForecastSevenDayUri);

            if (htmlTable == null)
            {
                Header = Translate.WeatherForecastNetworkError;
                return;
            }

            // The old item is removed only now, so a failed update leaves the previous forecast in
            // place.
            Remove(htmlItem);

            var document = CreateHtmlDocument(htmlTable);
            htmlItem = new HtmlItem(document, false);

            Add(htmlItem);
        }

        public async Task Update()
        {
            // Without a known device location no request is made; only the header changes.
            if (LocationManager.LastLocation == null)
            {
                Header = Translate.WeatherForeacastLocalizationError;
                return;
            }

            await Update(LocationManager.LastLocation.Latitude, LocationManager.LastLocation.Longitude);
        }

        private string CreateHtmlDocument(string html)
        {
            var builder = new StringBuilder();
            builder.Append("<html><head>");
            // Declares UTF-8 so the degree sign and other non-ASCII text in the table are read
            // correctly.
            builder.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>");
            builder.Append("<style type=\"text/css\">");
            builder.Append(WeatherTableStyle);
            builder.Append("</style>");
            builder.Append("</head><body>");
            builder.Append(html);
            builder.Append("</body></html>");
            return builder.ToString();
        }

        private async Task<string> GetWeatherHtmlTable(Uri weatherForecastSevenDayUrl)
        {
            // Catches everything, so callers get null instead of an exception for network, JSON or
            // rendering failures.
            try
            {
                var weatherJson = await FetchWeatherAsync(weatherForecastSevenDayUrl);
                var forecastedDays = CreateForecastDays(weatherJson);
                return CreateHtmlTable(forecastedDays);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Holds one day's values as display strings. The setters append the unit, so assigning
        /// "3.2" to MinTemperature stores "3.2 °C". The four color properties are stored unchanged
        /// and are declared last, which CreateHtmlTable depends on.
        /// </summary>
        private class Day
        {
            private string minTemperature;
            private string maxTemperature;
            private string maxWindspeed;
            private string relativeHumidityAverage;
            private string amountPrecipitation;
            private string precipitationProbability;

            #region Properties 
            public string Date { get; set; }
            public string PictogramId { get; set; }
            public string MinTemperature { get => minTemperature;
                set => minTemperature = value + " °C"; }
            public string MaxTemperature { get => maxTemperature;
                set => maxTemperature = value + " °C"; }
            public string MaxWindspeed { get => maxWindspeed;
                set => maxWindspeed = value + " km/h"; }
            public string RelativeHumidityAverage { get => relativeHumidityAverage;
                set => relativeHumidityAverage = value + " % rh"; }
            public string AmountPrecipitation { get => amountPrecipitation;
                set => amountPrecipitation = value + " mm"; }
            public string PrecipitationProbability { get => precipitationProbability;
                set => precipitationProbability = value + " %"; }

            public string MinTemperatureFontColor { get; set; }
            public string MaxTemperatureFontColor { get; set; }
            public string MinTemperatureColor { get; set; }
            public string MaxTemperatureColor { get; set; }

            #endregion 
        }


        private string CreateHtmlTable(List<Day> days)
        {
            var builder = new StringBuilder();

            List<string> fontAndColorPropertyNames = new List<string> { "MinTemperatureColor", "MinTemperatureFontColor",
                        "MaxTemperatureColor", "MaxTemperatureFontColor"};

            foreach (var day in days)
            {
                builder.Append("<div class=\"day\">");

                // The loop breaks at the first color property it meets. Only the properties that
                // reflection yields before it become columns, so a color property placed above a
                // display property would hide the ones after it.
                foreach (PropertyInfo propertyInfo in day.GetType().GetProperties())
                {
                    if (fontAndColorPropertyNames.Contains(propertyInfo.Name)) { break; }
                    
                    CreateDayHtmlColumn(builder,day,propertyInfo.Name);
                }

                builder.Append("</div>");

            }

            var innerTable = builder.ToString();

            // All day columns go into one outer div, styled by the div rule.
            return string.Format("<div>{0}</div>", innerTable);
        }

        private void CreateDayHtmlColumn(StringBuilder builder, Day day,string key)
        {
            switch (key)
            {
                case "Date":
                    // Date holds the text written by CreateForecastDays; parsing it again uses the
                    // same current culture that formatted it.
                    string baseDate = day.GetType().GetProperty(key).GetValue(day).ToString();
                    // "ddd," gives the abbreviated weekday in the current culture followed by a
                    // comma. "d.M." gives day and month without leading zeros, so 5 March becomes
                    // "5.3.".
                    string formattedTimeString = (DateTime.Parse(baseDate).ToString("ddd,"));
                    string formattedDateString = (DateTime.Parse(baseDate).ToString("d.M."));


                    builder.Append(string.Format("<div class=\"{0}\">{1}<br>{2}</div>",
                    "date",
                    formattedTimeString,
                    formattedDateString
                    ));
                    break;


                case "PictogramId":

                    // An unknown code maps to null, which string.Format writes as an empty src.
                    string pictogramPath = PictogramMapper.GetPictogramPathFromPictogramId(day.GetType().GetProperty(key).GetValue(day).ToString());

                    builder.Append(string.Format("<div><img class=\"{0}\" src=\"{1}\"></div>",
                 "idayPictogram",
                 pictogramPath
                 ));
                    break;

                case "MinTemperature":
                    // Background and text colors come from the same day's color fields, and all
                    // three values are HTML-encoded before insertion.
                    builder.Append(string.Format("<div style=\"background-color: {0}; color: {1}; margin-top: .3em; margin-bottom: .3em;\">{2}</div>",
                        HtmlEncode(day.GetType().GetProperty("MinTemperatureColor").GetValue(day)),
                        HtmlEncode(day.GetType().GetProperty("MinTemperatureFontColor").GetValue(day)),
                        HtmlEncode(day.GetType().GetProperty(key).GetValue(day))));
                    break;

                case "MaxTemperature":
                    builder.Append(string.Format("<div style=\"background-color: {0}; color: {1}; margin-top: .3em; margin-bottom: .3em;\">{2}</div>",
                        HtmlEncode(day.GetType().GetProperty("MaxTemperatureColor").GetValue(day)),
                        HtmlEncode(day.GetType().GetProperty("MaxTemperatureFontColor").GetValue(day)),
                        HtmlEncode(day.GetType().GetProperty(key).GetValue(day))));
                    break;

                case "PrecipitationProbability":
                    // The first span gets an empty class, so no icon glyph precedes the
                    // probability.
                    builder.Append(string.Format("<div><span class=\"{0}\"></span><span class=\"{1}\">{2}</span></div>",
                        "",
                        "precipitation",
                        HtmlEncode(day.GetType().GetProperty(key).GetValue(day)))
                        );
                    break;

                case "AmountPrecipitation":
                    // The amountPrecipitationIcon class draws its glyph from the pictogram font
                    // through its :before rule.
                    builder.Append(string.Format("<div><span class=\"{0}\"></span><span class=\"{1}\">{2}</span></div>",
                    "amountPrecipitationIcon",
                    "precipitation",
                    HtmlEncode(day.GetType().GetProperty(key).GetValue(day)))
                    );
                    break;

                default:
                    // Reached by MaxWindspeed and RelativeHumidityAverage, the remaining display
                    // properties.
                    builder.Append(string.Format("<div>{0}</div>", HtmlEncode(day.GetType().GetProperty(key).GetValue(day))));
                    break;
            }
        }

        private static string HtmlEncode(object value)
        {
            // A null value yields null, which string.Format inserts as empty text.
            return WebUtility.HtmlEncode(value?.ToString());
        }

        private List<Day> CreateForecastDays(JObject weatherJson)
        {
            try
            {
                // Each element of the "forecast" array becomes one Day. A missing array or field
                // throws, and any exception makes the whole result null instead of a partial list.
                return weatherJson.SelectToken("forecast").Select(day => new Day
                {
                    Date = DateTime.Parse(day["date"].ToString()).ToString(),
                    PictogramId = day["pictocode_day"].ToString(),
                    MinTemperature = day["temperature_min"].ToString(),
                    MaxTemperature = day["temperature_max"].ToString(),
                    MaxWindspeed = day["wind_speed_max"].ToString(),
                    RelativeHumidityAverage = day["relative_humidity_avg"].ToString(),
                    AmountPrecipitation = day["precipitation_amount"].ToString(),
                    PrecipitationProbability = day["precipitation_probability"].ToString(),
                    MinTemperatureColor = day["temperature_min_color"].ToString(),
                    MinTemperatureFontColor = day["temperature_min_fontcolor"].ToString(),
                    MaxTemperatureColor = day["temperature_max_color"].ToString(),
                    MaxTemperatureFontColor = day["temperature_max_fontcolor"].ToString()
                }).ToList();
            }
            catch (Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Registry of the seventeen known pictogram codes; each instance adds itself to
        /// pictogramMappings in its constructor.
        /// </summary>
        private class PictogramMapper
        {

            /// <summary>
            /// Declared before the instances, because static field initializers run in textual
            /// order; the list must exist before the first constructor adds to it.
            /// </summary>
            private static List<PictogramMapper> pictogramMappings = new List<PictogramMapper>();
            public static readonly PictogramMapper SunnyCloudlessSky = new PictogramMapper(1, "01_iday.svg");
            public static readonly PictogramMapper SunnyAndFewClouds = new PictogramMapper(2, "02_iday.svg");
            public static readonly PictogramMapper PartlyCloudy = new PictogramMapper(3, "03_iday.svg");
            public static readonly PictogramMapper Overcast = new PictogramMapper(4, "04_iday.svg");
            public static readonly PictogramMapper Fog = new PictogramMapper(5, "05_iday.svg");
            public static readonly PictogramMapper OvercastWithRain = new PictogramMapper(6, "06_iday.svg");
            public static readonly PictogramMapper MixedWithShowers = new PictogramMapper(7, "07_iday.svg");
            public static readonly PictogramMapper ShowersThunderstormLikely = new PictogramMapper(8, "08_iday.svg");
            public static readonly PictogramMapper OvercastWithSnow = new PictogramMapper(9, "09_iday.svg");
            public static readonly PictogramMapper MixedWithSnowShowers = new PictogramMapper(10, "10_iday.svg");
            public static readonly PictogramMapper MostlyCloudyWithMixtureOfSnowAndRain = new PictogramMapper(11, "11_iday.svg");
            public static readonly PictogramMapper OvercastWithLightRain = new PictogramMapper(12, "12_iday.svg");
            public static readonly PictogramMapper OvercastWithLightSnow = new PictogramMapper(13, "13_iday.svg");
            public static readonly PictogramMapper MostlyCloudyWithRain = new PictogramMapper(14, "14_iday.svg");
            public static readonly PictogramMapper MostlyCloudWithSnow = new PictogramMapper(15, "15_iday.svg");
            public static readonly PictogramMapper MostlyCloudyWithLightRain = new PictogramMapper(16, "16_iday.svg");
            public static readonly PictogramMapper MostlyCloudyWithLightSnow = new PictogramMapper(17, "17_iday.svg");

            private string iconPath;
            private int idayMeteobluePictogramId;

            private PictogramMapper(int idayMeteobluePictogramId, string iconPath)
            {
                this.idayMeteobluePictogramId = idayMeteobluePictogramId;
                this.iconPath = iconPath;
                pictogramMappings.Add(this);
            }

            public static string GetPictogramPathFromPictogramId(string idayPictogramId)
            {
                // Compares the code as text, so "3" finds "03_iday.svg", while "03" or "3.0" finds
                // nothing and yields null.
                var mapping = pictogramMappings.FirstOrDefault((p) => string.Equals(Convert.ToString(p.idayMeteobluePictogramId), idayPictogramId));
                if (mapping != null) {
                    return mapping.iconPath;
                }
                return null;
            }
        }

        private async Task<JObject> FetchWeatherAsync(Uri uri)
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uri);
            request.ContentType = "application/json";
            request.Method = "GET";

            try
            {
                // Only a WebException is turned into null. Invalid JSON throws out of this method
                // and is caught in GetWeatherHtmlTable, and the request is aborted in the finally
                // block either way.
                using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    var json = JObject.Parse(reader.ReadToEnd());
                    response.Close();
                    return json;
                }
            }
            catch (WebException)
            {
                return null;
            }
            finally
            {
                request.Abort();
            }
        }
    }
}
