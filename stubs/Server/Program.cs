// Entry point of the stand-in server program that replaces the app's outside servers on 127.0.0.1.
using System;
using System.Threading;

namespace StubServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string dataDir = null;
			for (int i = 0; i < args.Length; i += 2)
			{
				if (i + 1 < args.Length && args[i] == "--port" && int.TryParse(args[i + 1], out port)) continue;
				if (i + 1 < args.Length && args[i] == "--data") dataDir = args[i + 1];
				else { Console.Error.WriteLine("usage: StubServer [--port N] [--data DIR]"); return 2; }
			}
			Server.Start(port, dataDir);
			Console.WriteLine($"StubServer ready on http://127.0.0.1:{port}/ (data {Server.DataDir})");
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
			Server.Stop();
			return 0;
		}
	}
}
