// Replaces the weather forecast service (/weekly-forecast/lat=..&lon=.., read by WeeklyWeatherForecast) and the
// meteogram image service (/agro-meteogram/lat=..&lon=.., opened by WeatherForm/Meteogram). Values come from a
// fixed formula of place and day (seasonal temperature by latitude, day-to-day waves), not from a real model.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class WeatherForecast
	{
		static readonly Regex route = new Regex(@"^/(weekly-forecast|agro-meteogram)/lat=(-?[0-9.]+)&lon=(-?[0-9.]+)$");

		public static bool Handle(HttpListenerContext ctx)
		{
			var m = route.Match(Server.PathOf(ctx));
			if (!m.Success || ctx.Request.HttpMethod != "GET") return false;
			var lat = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
			var lon = double.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
			if (Math.Abs(lat) > 90 || Math.Abs(lon) > 180)
			{
				Server.Send(ctx, 400, "lat/lon out of range");
				return true;
			}
			var days = Enumerable.Range(0, 7).Select(i => Day(lat, lon, DateTime.UtcNow.Date.AddDays(i))).ToArray();
			if (m.Groups[1].Value == "weekly-forecast")
				Server.Send(ctx, 200, new JObject { ["forecast"] = new JArray(days) }.ToString(Formatting.None), "application/json");
			else
				Server.Send(ctx, 200, Meteogram(days), "image/png");
			return true;
		}

		static double Frac(double x) => x - Math.Floor(x);

		/// <summary>One forecast day in the keys the app reads.</summary>
		public static JObject Day(double lat, double lon, DateTime date)
		{
			double n = (date - new DateTime(1970, 1, 1)).TotalDays;
			double absLat = Math.Abs(lat);
			// Seasonal mean by latitude (coldest mid-January in the north, mid-July in the south) plus waves by day.
			double season = Math.Cos(2 * Math.PI * (date.DayOfYear - 15) / 365.25) * (lat >= 0 ? 1 : -1);
			double mean = 29 - 0.38 * absLat - 0.2 * absLat * season + 3 * Math.Sin(n * 0.9 + lon * 0.05);
			double range = 7 + 2 * Math.Sin(n * 1.7 + lat * 0.1);
			double wet = Frac(Math.Sin(n * 12.9898 + lat * 78.233 + lon * 37.719) * 43758.5453);
			double min = Math.Round(mean - range / 2), max = Math.Round(mean + range / 2);
			double rain = wet > 0.45 ? Math.Round((wet - 0.45) * 20, 1) : 0;
			int humidity = (int)Math.Round(55 + 35 * wet);
			int picto = rain > 0 ? (max < 1 ? (rain > 2 ? 9 : 13) : rain > 5 ? 6 : rain > 2 ? 14 : 16)
				: humidity > 86 ? 5 : wet < 0.15 ? 1 : wet < 0.25 ? 2 : wet < 0.35 ? 3 : 4;
			return new JObject
			{
				["date"] = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
				["pictocode_day"] = picto,
				["temperature_min"] = min,
				["temperature_max"] = max,
				["wind_speed_max"] = Math.Round(8 + 22 * Frac(Math.Sin(n * 4.1 + lon) * 1000)),
				["relative_humidity_avg"] = humidity,
				["precipitation_amount"] = rain,
				["precipitation_probability"] = Math.Min(100, (int)Math.Round(wet * 22) * 5),
				["temperature_min_color"] = Color(min),
				["temperature_min_fontcolor"] = FontColor(min),
				["temperature_max_color"] = Color(max),
				["temperature_max_fontcolor"] = FontColor(max),
			};
		}

		/// <summary>Blue (-15 °C) over green to red (35 °C).</summary>
		static (int r, int g, int b) Rgb(double t)
		{
			double f = Math.Clamp((t + 15) / 50, 0, 1);
			return ((int)(255 * f), (int)(200 * (1 - Math.Abs(2 * f - 1))), (int)(255 * (1 - f)));
		}

		static string Color(double t)
		{
			var c = Rgb(t);
			return $"#{c.r:X2}{c.g:X2}{c.b:X2}";
		}

		static string FontColor(double t)
		{
			var c = Rgb(t);
			return 0.299 * c.r + 0.587 * c.g + 0.114 * c.b > 140 ? "#000000" : "#FFFFFF";
		}

		/// <summary>Per day a bar from min to max temperature (-20..40 °C) and a blue rain bar at the bottom.</summary>
		static byte[] Meteogram(JObject[] days)
		{
			const int w = 280, h = 120, col = w / 7;
			var px = new byte[w * h * 4];
			for (int i = 0; i < px.Length; i++) px[i] = 255;
			int Y(double t) => (int)Math.Clamp(90 - (t + 20) * 1.5, 0, 89);
			void Fill(int x0, int x1, int y0, int y1, (int r, int g, int b) c)
			{
				for (int y = Math.Max(0, y0); y < Math.Min(h, y1); y++)
					for (int x = x0; x < x1; x++)
					{
						int o = (y * w + x) * 4;
						px[o] = (byte)c.r; px[o + 1] = (byte)c.g; px[o + 2] = (byte)c.b;
					}
			}
			Fill(0, w, Y(0), Y(0) + 1, (160, 160, 160));
			for (int d = 0; d < days.Length; d++)
			{
				double min = (double)days[d]["temperature_min"], max = (double)days[d]["temperature_max"];
				Fill(d * col + 10, d * col + col - 10, Y(max), Y(min) + 1, Rgb((min + max) / 2));
				Fill(d * col + 12, d * col + col - 12, h - (int)Math.Min(28, (double)days[d]["precipitation_amount"] * 3), h, (70, 154, 217));
			}
			return Png.Encode(w, h, px);
		}
	}
}
