// Replacement of the weather and geocoding services that RainometerLib.Downloader calls (wunderground-like
// conditions, forecast.json rain forecast, Google-like geocode): answers from the places it holds, by the
// request's position or address.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace StubServer
{
	public static class Rainometer
	{
		class Place
		{
			public string Street, City;
			public double Lat, Lng, TempC, WindKph;
			public int Humidity;
			public string Weather;
			public double[] RainMmPerHour;
		}

		static readonly List<Place> places = new List<Place>
		{
			new Place { Street = "Domplatz", City = "Münster", Lat = 51.9625, Lng = 7.6256, TempC = 12.5, WindKph = 14, Humidity = 78, Weather = "Bewölkt", RainMmPerHour = new[] { 0.0, 0.2, 1.1, 0.4, 0, 0 } },
			new Place { Street = "Roxeler Straße", City = "Münster", Lat = 51.982571, Lng = 7.435463, TempC = 11.8, WindKph = 18, Humidity = 81, Weather = "Leichter Regen", RainMmPerHour = new[] { 0.6, 0.9, 0.3, 0, 0, 0 } },
			new Place { Street = "Neumarkt", City = "Osnabrück", Lat = 52.2740, Lng = 8.0430, TempC = 10.9, WindKph = 22, Humidity = 70, Weather = "Heiter", RainMmPerHour = new[] { 0.0, 0, 0, 0, 0.1, 0.5 } },
			new Place { Street = "Marktplatz", City = "Bonn", Lat = 50.7355, Lng = 7.1020, TempC = 14.2, WindKph = 9, Humidity = 65, Weather = "Sonnig", RainMmPerHour = new[] { 0.0, 0, 0, 0, 0, 0 } },
			new Place { Street = "Kröpcke", City = "Hannover", Lat = 52.3745, Lng = 9.7386, TempC = 9.7, WindKph = 25, Humidity = 84, Weather = "Regen", RainMmPerHour = new[] { 1.8, 2.4, 1.2, 0.7, 0.2, 0 } },
		};

		/// <summary>Reverse geocoding finds nothing farther than this from every place.</summary>
		const double MaxGeocodeKm = 25;

		public static bool Handle(HttpListenerContext ctx)
		{
			var path = ctx.Request.Url.AbsolutePath;
			var query = ParseQuery(ctx.Request.Url.Query);
			object answer;
			var conditions = Regex.Match(path, @"^/api/[^/]+/conditions/q/(-?[\d.]+),(-?[\d.]+)\.json$");
			if (conditions.Success)
				answer = Conditions(Number(conditions.Groups[1].Value), Number(conditions.Groups[2].Value));
			else if (path == "/v2/forecast.json" && query.ContainsKey("lat") && query.ContainsKey("lng"))
				answer = Forecast(Number(query["lat"]), Number(query["lng"]));
			else if (path == "/maps/api/geocode/json" && query.TryGetValue("latlng", out var latlng))
			{
				var parts = latlng.Split(',');
				double lat = Number(parts[0]), lng = Number(parts[1]);
				var place = Nearest(lat, lng);
				// Reverse lookup answers only with the nearest of the five held places, and only
				// within 25 km of it; every other position gives ZERO_RESULTS, unlike Google's
				// geocoder, which resolves real addresses.
				answer = Geocode(place != null && Km(place, lat, lng) <= MaxGeocodeKm ? new[] { place } : new Place[0]);
			}
			else if (path == "/maps/api/geocode/json" && query.TryGetValue("address", out var address))
			{
				var words = address.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
				// An address is found only when every word of it occurs in a held place's street
				// and city, ignoring case, so "Domplatz Münster" finds one place and any real
				// address outside the list gives ZERO_RESULTS.
				answer = Geocode(places.Where(p => words.Length > 0 && words.All(w => (p.Street + " " + p.City).Contains(w, StringComparison.OrdinalIgnoreCase))));
			}
			else
				return false;

			Server.Send(ctx, 200, JsonConvert.SerializeObject(answer), "application/json; charset=utf-8");
			return true;
		}

		/// <summary>
		/// Always answers with the nearest held place, however far away, and its fixed readings,
		/// where a live weather service reports changing observations.
		/// </summary>
		static object Conditions(double lat, double lng)
		{
			var p = Nearest(lat, lng);
			var location = new { full = p.Street + ", " + p.City, city = p.City, latitude = Text(p.Lat), longitude = Text(p.Lng) };
			return new
			{
				response = new { version = "0.1" },
				current_observation = new
				{
					display_location = location,
					observation_location = location,
					observation_distance_km = Math.Round(Km(p, lat, lng), 1),
					weather = p.Weather,
					temp_c = p.TempC,
					relative_humidity = p.Humidity + "%",
					wind_kph = p.WindKph,
					precip_1hr_metric = Text(p.RainMmPerHour[0]),
				}
			};
		}

		static object Forecast(double lat, double lng)
		{
			var p = Nearest(lat, lng);
			var hour = DateTime.UtcNow.Date.AddHours(DateTime.UtcNow.Hour);
			return new
			{
				lat, lng,
				place = p.City,
				hourly = p.RainMmPerHour.Select((mm, i) => new { time = hour.AddHours(i).ToString("yyyy-MM-ddTHH:mm:ssZ"), precipitation_mm = mm })
			};
		}

		static object Geocode(IEnumerable<Place> found)
		{
			var results = found.Select(p => new
			{
				formatted_address = p.Street + ", " + p.City,
				address_components = new[]
				{
					new { long_name = p.Street, short_name = p.Street, types = new[] { "route" } },
					new { long_name = p.City, short_name = p.City, types = new[] { "locality", "political" } },
				},
				geometry = new { location = new { lat = p.Lat, lng = p.Lng } }
			}).ToList();
			return new { results, status = results.Count > 0 ? "OK" : "ZERO_RESULTS" };
		}

		static Place Nearest(double lat, double lng) => places.OrderBy(p => Km(p, lat, lng)).First();

		/// <summary>Great-circle distance.</summary>
		static double Km(Place p, double lat, double lng)
		{
			double rad = Math.PI / 180, dLat = (lat - p.Lat) * rad, dLng = (lng - p.Lng) * rad;
			double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(p.Lat * rad) * Math.Cos(lat * rad) * Math.Pow(Math.Sin(dLng / 2), 2);
			return 6371 * 2 * Math.Asin(Math.Sqrt(a));
		}

		static Dictionary<string, string> ParseQuery(string query)
		{
			return query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
				.GroupBy(p => p[0]).ToDictionary(g => g.Key, g => Uri.UnescapeDataString((g.First().Length > 1 ? g.First()[1] : "").Replace('+', ' ')));
		}

		static double Number(string s) => double.Parse(s, CultureInfo.InvariantCulture);

		static string Text(double d) => d.ToString(CultureInfo.InvariantCulture);
	}
}
