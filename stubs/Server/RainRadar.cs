// Replaces the rain radar service read by RainImagesDownloader: the frame index RADAR_gmap_de.json and the
// frame images /pub/radar/{yyyyMMdd}/RADAR_de_gmap_{HHmm}.png (UTC). Frames show rain cells that drift
// over the fixed radar area as a function of the frame time.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace StubServer
{
	public static class RainRadar
	{
		static readonly Regex frame = new Regex(@"^/pub/radar/(\d{8})/RADAR_de_gmap_(\d{4})\.png$");

		public static bool Handle(HttpListenerContext ctx)
		{
			var path = Server.PathOf(ctx);
			if (ctx.Request.HttpMethod != "GET") return false;
			if (path == "/pub/radar/RADAR_gmap_de.json")
			{
				Server.Send(ctx, 200, Index($"http://{ctx.Request.Url.Authority}", DateTime.UtcNow).ToString(), "application/json");
				return true;
			}
			var m = frame.Match(path);
			if (!m.Success) return false;
			if (!DateTime.TryParseExact(m.Groups[1].Value + m.Groups[2].Value, "yyyyMMddHHmm", CultureInfo.InvariantCulture,
				DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var time) || time.Minute % 5 != 0
				|| time > DateTime.UtcNow.AddHours(1) || time < DateTime.UtcNow.AddDays(-1))
				Server.Send(ctx, 404, "no radar frame for " + path);
			else
				Server.Send(ctx, 200, Frame(time), "image/png");
			return true;
		}

		/// <summary>Frames every 5 minutes from 55 minutes before to 30 minutes after now (UTC), as full URLs.</summary>
		public static JObject Index(string baseUrl, DateTime utcNow)
		{
			var last = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour, utcNow.Minute / 5 * 5, 0, DateTimeKind.Utc);
			var files = Enumerable.Range(-11, 18).Select(i => last.AddMinutes(5 * i))
				.Select(t => $"{baseUrl}/pub/radar/{t:yyyyMMdd}/RADAR_de_gmap_{t:HHmm}.png");
			return new JObject { ["files"] = new JArray(files) };
		}

		/// <summary>77 x 87 pixels (the 770 x 869 km overlay); three rain cells moving east, blue with alpha by intensity.</summary>
		public static byte[] Frame(DateTime utc)
		{
			const int w = 77, h = 87;
			double t = (utc - new DateTime(2000, 1, 1)).TotalMinutes / 5;
			var px = new byte[w * h * 4];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					double rain = 0;
					for (int c = 0; c < 3; c++)
					{
						double cx = (t * (0.8 + 0.3 * c) + 31 * c) % (w + 30) - 15;
						double cy = h * (0.25 + 0.25 * c) + 8 * Math.Sin(t / 20 + c);
						double r = 9 + 3 * c;
						rain += Math.Exp(-((x - cx) * (x - cx) + (y - cy) * (y - cy)) / (2 * r * r));
					}
					int o = (y * w + x) * 4;
					px[o] = (byte)(60 * (1 - Math.Min(1, rain)));
					px[o + 1] = (byte)(120 + 60 * (1 - Math.Min(1, rain)));
					px[o + 2] = 230;
					px[o + 3] = rain < 0.15 ? (byte)0 : (byte)Math.Min(220, 255 * rain);
				}
			return Png.Encode(w, h, px);
		}
	}
}
