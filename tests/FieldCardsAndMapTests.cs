using System;
using PerpetualEngine.Storage;
using Pflanzenbau;
using Xunit;

namespace Tests
{
	public class FieldCardsAndMapTests
	{
		/// The screen the host drew after the command line "> cmd" (its first occurrence from start on).
		static string After(string output, string cmd, int start = 0)
		{
			int i = output.IndexOf("> " + cmd + "\n", start, StringComparison.Ordinal);
			Assert.True(i >= 0, "no command " + cmd);
			i += cmd.Length + 3;
			int end = output.IndexOf("\n> ", i, StringComparison.Ordinal);
			return end < 0 ? output.Substring(i) : output.Substring(i, end - i);
		}

		[Fact]
		public void J04_FieldListFollowsSortOrderPositionHarvestYearAndFarm()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Einstellungen; tap 6; tap 1; menu Schlagkartei; tap 4; back; pos 51.983 7.437; pos 50 7; tap 2; tap 1; tap 1; tap 0; back");
			var list = After(output, "tap 4");
			Assert.Contains("  0  3  (10.77 ha, Am Bach)", list);
			Assert.Contains("  1  4  (7.88 ha, Kirchweg)", list);
			var inField = After(output, "pos 51.983 7.437");
			Assert.True(inField.IndexOf("-- Aktueller Schlag") < inField.IndexOf("3  (10.77 ha, Am Bach)"));
			Assert.DoesNotContain("Aktueller Schlag", After(output, "pos 50 7"));
			Assert.Contains("Alle  (4 Schläge, 36.63 ha)", After(output, "tap 1", output.IndexOf("> tap 2")));
			var oneFarm = After(output, "back", output.IndexOf("> tap 0"));
			Assert.Contains("Betriebe  (Gut Lindenhof)", oneFarm);
			Assert.Contains("Alle  (ein Schlag, 5.2 ha)", oneFarm);
		}

		[Fact]
		public void J05_FieldCardShowsItsTables()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Schlagkartei; tap 4; tap 0; tap 6; back; tap 7; back; tap 8; back; tap 9; back; tap 10; back; tap 11");
			var card = After(output, "tap 0");
			Assert.Contains("[Navigation zum Schlag]", card);
			Assert.Contains("Aktuelle Frucht  (Winterweizen, Akteur)", card);
			Assert.Contains("Pflanzenschutz  (Herbizide: 13 EUR/ha", card);
			Assert.Contains(">1723.9 kg<", After(output, "tap 6", output.IndexOf("> tap 0")));
			Assert.Contains(">Kalkammonsalpeter<", After(output, "tap 7"));
			Assert.Contains(">Herbizid A<", After(output, "tap 8"));
			Assert.Contains(">883.5 dt<", After(output, "tap 9"));
			Assert.Contains(">Feldspritze 24 m<", After(output, "tap 10"));
			Assert.Contains("Windstill, 14 °C", After(output, "tap 11"));
		}

		[Fact]
		public void J14_MapShowsBordersAndCropsAndATapOpensTheCardOrANewRecord()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Karte; tap 1; tap 2; maptap 51.983 7.437; back; menu Einstellungen; tap 8; tap 1; menu Karte; maptap 51.984 7.436; tap 1");
			Assert.Contains("map:   Am Bach @ 51.9835, 7.437", After(output, "menu Karte"));
			Assert.Contains("map:   #E6C229 @ 51.9835, 7.437", After(output, "tap 1"));
			Assert.Contains("map:   #E6C229 WW", After(output, "tap 2"));
			Assert.Contains("# Am Bach   (back: Karte)", After(output, "maptap 51.983 7.437"));
			Assert.Contains("# Neue Dokumentation   (back: Karte)", After(output, "maptap 51.984 7.436"));
			Assert.Contains("Am Bach (3)  (10.77 ha)", After(output, "tap 1", output.IndexOf("> maptap 51.984")));
		}

		[Fact]
		public void J15_RecordAsksToAddTheFieldAtThePositionAndKeepsTheScreenOnWhileOnUsb()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Dokumentationen; tap 0; tap 1; tap 2; pos 51.983 7.437; wait 12; yes; usb on; usb off");
			Assert.Contains("[Alert] Automatische Schlagerkennung: Schlag Am Bach hinzufügen?", output);
			Assert.DoesNotContain("Am Bach (3)", After(output, "wait 12"));
			Assert.Contains("Am Bach (3)  (10.77 ha)", After(output, "yes"));
			Assert.Contains("screen kept on", After(output, "usb on"));
			Assert.DoesNotContain("screen kept on", After(output, "usb off"));
		}

		[Fact]
		public void HarvestYearDefaultsToTheCurrentYearUnlessOneIsRemembered()
		{
			SimpleStorage.Folder = AppHost.NewStorage();
			var years = new[] { "2020", "2021", "2022" };
			var selection = new ErntejahrSelection("years") { DefaultErntejahr = "2021" };
			selection.Update(years);
			Assert.Equal("2021", selection.CurrentSelection.Name);
			selection = new ErntejahrSelection("years") { DefaultErntejahr = "2022" };
			selection.Update(years);
			Assert.Equal("2021", selection.CurrentSelection.Name);
			selection = new ErntejahrSelection("other") { DefaultErntejahr = "2019" };
			selection.Update(years);
			Assert.Equal("2020", selection.CurrentSelection.Name);
		}
	}
}
