using System;
using System.IO;
using System.Threading.Tasks;
using DesktopStandIn;
using Xunit;

namespace Tests
{
	public class DesktopPairingTests
	{
		[Fact]
		public async Task J18_CasAppPairsWithTheDesktopByTanAndGetsItsFieldsAndPlannedBooking()
		{
			var (tan, paired) = Desktop.Pair(AppHost.ServerUrl, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DemoData.json")));
			var output = AppHost.Run(AppHost.NewStorage(), $"menu Einstellungen; enter 0 {tan}; tap 1; wait 5; menu Schlagkartei; menu Dokumentationen",
				"--cas --server " + AppHost.ServerUrl);
			Assert.NotEqual(Guid.Empty, await paired.WaitAsync(TimeSpan.FromSeconds(10)));
			Assert.Contains("Alle  (6 Schläge, 54.6 ha)", AppHost.After(output, "menu Schlagkartei"));
			Assert.Contains("Aussaat  (Schläge: Am Bach)", AppHost.After(output, "menu Dokumentationen"));
		}

		[Fact]
		public void J18_AWrongTanFailsWithAMessage()
		{
			var output = AppHost.Run(AppHost.NewStorage(), "menu Einstellungen; enter 0 123; tap 1; wait 2; menu Einstellungen", "--cas --server " + AppHost.ServerUrl);
			Assert.Contains("Kopplung starten  (Kopplung fehlgeschlagen, bitte die TAN überprüfen.)", AppHost.After(output, "menu Einstellungen", output.IndexOf("> wait")));
		}
	}
}
