/*
 * Checks the app's start: the default start and the "--cas" start show the same five-entry menu
 * with Dokumentationen open, a tap on fresh storage leads to a screen waiting for master data, and
 * a demo run lists the demo farm's jobs, fields and per-crop areas.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void J01_FenriNiaVariantStartsWithItsMenuOnDokumentationen()
		{
			// An empty script runs no commands, so these asserts see only what the app shows on
			// start.
			var output = AppHost.Run(AppHost.NewStorage(), "");
			Assert.Contains("== 0:Dokumentationen | 1:Schlagkartei | 2:Karte | 3:Wetter | 4:Einstellungen", output);
			Assert.Contains("# Dokumentationen", output);
		}

		[Fact]
		public void J01_NewBeforeAnyMasterDataWaitsForThem()
		{
			var output = AppHost.Run(AppHost.NewStorage(), "tap 0");
			Assert.Contains("# Warte auf Stammdaten", AppHost.After(output, "tap 0"));
		}

		[Fact]
		public void J02_CasVariantStartsWithTheSameMenu()
		{
			var output = AppHost.Run(AppHost.NewStorage(), "", "--cas");
			Assert.Contains("== 0:Dokumentationen | 1:Schlagkartei | 2:Karte | 3:Wetter | 4:Einstellungen", output);
			Assert.Contains("# Dokumentationen", output);
		}

		[Fact]
		public void J03_DemoShowsTheDemoFarmsFieldsAndBookings()
		{
			var storage = AppHost.NewStorage();
			var output = AppHost.RunDemo(storage, "menu Dokumentationen; menu Schlagkartei");
			Assert.Contains("Neue Aufträge", output);
			Assert.Contains("Mähdrusch  (Schläge: Kirchweg, Große Breite", output);
			// The totals are exact strings, so any change to demo fields or rounding breaks them.
			Assert.Contains("Alle  (6 Schläge, 54.6 ha)", output);
			Assert.Contains("Winterweizen  (3 Schläge, 32.35 ha)", output);
		}
	}
}
