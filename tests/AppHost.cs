using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs the app as a user does: the example host (host/) in its own process, fed a command script.
	/// </summary>
	public static class AppHost
	{
		static readonly Lazy<string> server = new Lazy<string>(() =>
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			StubServer.Server.Start(port);
			return "http://127.0.0.1:" + port;
		});

		/// <summary>The replacement server (stubs/Server) on 127.0.0.1, started once for the whole run.</summary>
		public static string ServerUrl => server.Value;

		public static string NewStorage() => Directory.CreateTempSubdirectory("pflanzenbau").FullName;

		/// <summary>Starts the host with the given storage folder, types the script and returns what it printed.</summary>
		public static string Run(string storage, string script, string args = "")
		{
			var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --storage \"{storage}\" {args}")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			using var host = Process.Start(start);
			var error = host.StandardError.ReadToEndAsync();
			host.StandardInput.Write(script.Replace("; ", "\n") + "\nquit\n");
			host.StandardInput.Close();
			var output = host.StandardOutput.ReadToEnd();
			host.WaitForExit(60000);
			return output;
		}

		/// <summary>Starts the demo from the settings, then runs the script.</summary>
		public static string RunDemo(string storage, string script, string args = "") =>
			Run(storage, "menu Einstellungen; tap " + DemoRow + "; wait 1; " + script, args);

		const int DemoRow = 6;

		/// The screen the host drew after the command line "> cmd" (its first occurrence from start on).
		public static string After(string output, string cmd, int start = 0)
		{
			int i = output.IndexOf("> " + cmd + "\n", start, StringComparison.Ordinal);
			Assert.True(i >= 0, "no command " + cmd);
			i += cmd.Length + 3;
			int end = output.IndexOf("\n> ", i, StringComparison.Ordinal);
			return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
		}


	}
}
