/*
 * Pairs the host, started in --cas mode, with a Desktop object through the shared replacement
 * server. Desktop.Pair returns a TAN, the office id and a task that completes once the pairing is
 * done; the host types the TAN into settings row 0 and taps 1 to pair. The second test then lets
 * the Desktop receive what the host publishes and checks it together with the host's own saved
 * record.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DesktopStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	public class DesktopPairingTests
	{
		[Fact]
		public async Task J18_CasAppPairsWithTheDesktopByTanAndGetsItsFieldsAndPlannedBooking()
		{
			var (tan, _, paired) = Desktop.Pair(AppHost.ServerUrl, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DemoData.json")));
			var output = AppHost.Run(AppHost.NewStorage(), $"menu Einstellungen; enter 0 {tan}; tap 1; wait 5; menu Schlagkartei; menu Dokumentationen",
				"--cas --server " + AppHost.ServerUrl);
			// The pairing task must finish with a real device id within ten seconds, or WaitAsync
			// throws a timeout.
			Assert.NotEqual(Guid.Empty, await paired.WaitAsync(TimeSpan.FromSeconds(10)));
			Assert.Contains("Alle  (6 Schläge, 54.6 ha)", AppHost.After(output, "menu Schlagkartei"));
			Assert.Contains("Aussaat  (Schläge: Am Bach)", AppHost.After(output, "menu Dokumentationen"));
		}

		[Fact]
		public async Task J08_J10_CasRecordAndFieldMadeOnTheDeviceReachThePairedDesktop()
		{
			var data = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DemoData.json"));
			var (tan, office, paired) = Desktop.Pair(AppHost.ServerUrl, data);
			var desktop = new StringWriter();
			// Receiving starts only after pairing completes and runs on its own thread, so it
			// writes through a synchronized writer while the test later reads the text.
			_ = paired.ContinueWith(_ => Desktop.Receive(AppHost.ServerUrl, office, JObject.Parse(data), TextWriter.Synchronized(desktop)), TaskContinuationOptions.LongRunning);
			var storage = AppHost.NewStorage();
			AppHost.Run(storage, $"menu Einstellungen; enter 0 {tan}; tap 1; wait 5; menu Dokumentationen; tap 0; tap 4; tap g0; tap 2; enter 1 Neuland; enter 2 4.5; tap 0; tap g0; tap 5; tap 0"
				+ "; tap g1; tap 1; tap 0; tap 3; enter 2 50; tap 0; back; back; tap 2; tap 0; tap 3; enter 2 1.2; tap 0; back; back; back; tap 0; wait 3", "--cas --server " + AppHost.ServerUrl);
			// Gives the receiver time to take the published items before its output is read.
			await Task.Delay(2000);
			Assert.Contains("Stammdatum Schlag: Neuland\nDokumentation Spritzen: Neuland (4.5 ha), Am Bach (10.7744 ha); Kalkammonsalpeter 50/ha, Herbizid A 1.2/ha", desktop.ToString());
			// Each saved record is stored as a JSON string inside the file's JSON object, so its
			// value is parsed a second time to read IsPublished.
			var record = JObject.Parse(File.ReadAllText(Path.Combine(storage, "FinishedDocumentations.json"))).Properties().Single();
			Assert.True((bool)JObject.Parse((string)record.Value)["IsPublished"]);
		}

		[Fact]
		public void J18_AWrongTanFailsWithAMessage()
		{
			var output = AppHost.Run(AppHost.NewStorage(), "menu Einstellungen; enter 0 123; tap 1; wait 2; menu Einstellungen", "--cas --server " + AppHost.ServerUrl);
			// Starting the search at "> wait" skips the first settings screen and finds the one
			// shown after the failed pairing.
			Assert.Contains("Kopplung starten  (Kopplung fehlgeschlagen, bitte die TAN überprüfen.)", AppHost.After(output, "menu Einstellungen", output.IndexOf("> wait")));
		}
	}
}
