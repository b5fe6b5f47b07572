// Stand-in server host: one HttpListener on 127.0.0.1 that routes each request to the replaced services
// (FenriNia farm backend, operator messages, weather forecast, rain radar, dispatcher, rainometer).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace StubServer
{
	public static class Server
	{
		static HttpListener listener;

		public static string DataDir { get; private set; }

		public static void Start(int port, string dataDir = null)
		{
			DataDir = Path.GetFullPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
			FenriNiaBackend.Load(DataDir);
			listener = new HttpListener();
			listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			listener.Start();
			var l = listener;
			Task.Run(async () =>
			{
				while (l.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = await l.GetContextAsync(); }
					catch (Exception) { return; }
					_ = Task.Run(() => Route(ctx));
				}
			});
		}

		public static void Stop()
		{
			listener?.Close();
			listener = null;
		}

		static void Route(HttpListenerContext ctx)
		{
			try
			{
				if (!(FenriNiaBackend.Handle(ctx) || UserMessages.Handle(ctx) || WeatherForecast.Handle(ctx)
					|| RainRadar.Handle(ctx) || Dispatcher.Handle(ctx) || Rainometer.Handle(ctx)))
					Send(ctx, 404, "not found: " + ctx.Request.Url.AbsolutePath);
			}
			catch (Exception e)
			{
				try { Send(ctx, 500, e.Message); } catch (Exception) { }
			}
		}

		/// <summary>Path without query, percent escapes decoded.</summary>
		public static string PathOf(HttpListenerContext ctx) => Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);

		public static string ReadBody(HttpListenerContext ctx)
		{
			using (var reader = new StreamReader(ctx.Request.InputStream, ctx.Request.ContentEncoding ?? Encoding.UTF8))
				return reader.ReadToEnd();
		}

		public static void Send(HttpListenerContext ctx, int status, string body, string contentType = "text/plain; charset=utf-8", DateTime? date = null)
		{
			Send(ctx, status, body == null ? null : Encoding.UTF8.GetBytes(body), contentType, date);
		}

		/// <summary>Every answer carries a Date header; the app keeps it as the next "since" value.</summary>
		public static void Send(HttpListenerContext ctx, int status, byte[] body, string contentType, DateTime? date = null)
		{
			var response = ctx.Response;
			response.StatusCode = status;
			response.Headers["Date"] = (date ?? DateTime.UtcNow).ToString("r");
			if (body != null && status != 304 && ctx.Request.HttpMethod != "HEAD")
			{
				response.ContentType = contentType;
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
			}
			response.Close();
		}
	}
}
