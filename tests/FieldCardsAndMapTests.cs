/*
 * Runs the demo data through the host to check the field list, field cards, map and the
 * position-based prompts, using "pos" to set the device position and "maptap" to tap the map.
 * Because RunDemo puts its own commands in front of each script, several checks pass a start index
 * to AppHost.After so the search skips earlier copies of the same command. The last test calls the
 * harvest year selection directly, with its remembered choice kept in a fresh storage folder.
 */
using System;
using PerpetualEngine.Storage;
using Pflanzenbau;
using Xunit;

namespace Tests
{
	public class FieldCardsAndMapTests
	{
		[Fact]
		public void J04_FieldListFollowsSortOrderPositionHarvestYearAndFarm()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Einstellungen; tap 6; tap 1; menu Schlagkartei; tap 4; back; pos 51.983 7.437; pos 50 7; tap 2; tap 1; tap 1; tap 0; back");
			var list = AppHost.After(output, "tap 4");
			// Each row shows its list index first, so these two lines also check the order the
			// chosen sort gives.
			Assert.Contains("  0  3  (10.77 ha, Am Bach)", list);
			Assert.Contains("  1  4  (7.88 ha, Kirchweg)", list);
			var inField = AppHost.After(output, "pos 51.983 7.437");
			// A position inside Am Bach must put the current-field header above that field's row;
			// the position 50 7 must remove the header.
			Assert.True(inField.IndexOf("-- Aktueller Schlag") < inField.IndexOf("3  (10.77 ha, Am Bach)"));
			Assert.DoesNotContain("Aktueller Schlag", AppHost.After(output, "pos 50 7"));
			// The search starts at "> tap 2" because "tap 1" also ran earlier in the script.
			Assert.Contains("Alle  (4 Schläge, 36.63 ha)", AppHost.After(output, "tap 1", output.IndexOf("> tap 2")));
			// Starting at "> tap 0" finds the "back" after choosing one farm, not the earlier one.
			var oneFarm = AppHost.After(output, "back", output.IndexOf("> tap 0"));
			Assert.Contains("Betriebe  (Gut Lindenhof)", oneFarm);
			Assert.Contains("Alle  (ein Schlag, 5.2 ha)", oneFarm);
		}

		[Fact]
		public void J05_FieldCardShowsItsTables()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Schlagkartei; tap 4; tap 0; tap 6; back; tap 7; back; tap 8; back; tap 9; back; tap 10; back; tap 11");
			// Each table is opened from the card with a tap and closed with back, so every tap
			// number below is read from the same card.
			var card = AppHost.After(output, "tap 0");
			Assert.Contains("[Navigation zum Schlag]", card);
			Assert.Contains("Aktuelle Frucht  (Winterweizen, Akteur)", card);
			Assert.Contains("Pflanzenschutz  (Herbizide: 13 EUR/ha", card);
			// RunDemo's own prefix already taps row 6 in the settings, so the search starts at the
			// card's "tap 0".
			Assert.Contains(">1723.9 kg<", AppHost.After(output, "tap 6", output.IndexOf("> tap 0")));
			Assert.Contains(">Kalkammonsalpeter<", AppHost.After(output, "tap 7"));
			Assert.Contains(">Herbizid A<", AppHost.After(output, "tap 8"));
			Assert.Contains(">883.5 dt<", AppHost.After(output, "tap 9"));
			Assert.Contains(">Feldspritze 24 m<", AppHost.After(output, "tap 10"));
			Assert.Contains("Windstill, 14 °C", AppHost.After(output, "tap 11"));
		}

		[Fact]
		public void J14_MapShowsBordersAndCropsAndATapOpensTheCardOrANewRecord()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Karte; tap 1; tap 2; maptap 51.983 7.437; back; menu Einstellungen; tap 8; tap 1; menu Karte; maptap 51.984 7.436; tap 1");
			Assert.Contains("map:   Am Bach @ 51.9835, 7.437", AppHost.After(output, "menu Karte"));
			Assert.Contains("map:   #E6C229 @ 51.9835, 7.437", AppHost.After(output, "tap 1"));
			Assert.Contains("map:   #E6C229 WW", AppHost.After(output, "tap 2"));
			Assert.Contains("# Am Bach   (back: Karte)", AppHost.After(output, "maptap 51.983 7.437"));
			Assert.Contains("# Neue Dokumentation   (back: Karte)", AppHost.After(output, "maptap 51.984 7.436"));
			// Searching from the second map tap skips the earlier "tap 1" on the map screen and
			// finds the one on the new record.
			Assert.Contains("Am Bach (3)  (10.77 ha)", AppHost.After(output, "tap 1", output.IndexOf("> maptap 51.984")));
		}

		[Fact]
		public void J15_RecordAsksToAddTheFieldAtThePositionAndKeepsTheScreenOnWhileOnUsb()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(),
				"menu Dokumentationen; tap 0; tap 1; tap 2; pos 51.983 7.437; wait 12; yes; usb on; usb off");
			Assert.Contains("[Alert] Automatische Schlagerkennung: Schlag Am Bach hinzufügen?", output);
			// Before the prompt is answered the field must not be in the record; only "yes" adds
			// it.
			Assert.DoesNotContain("Am Bach (3)", AppHost.After(output, "wait 12"));
			Assert.Contains("Am Bach (3)  (10.77 ha)", AppHost.After(output, "yes"));
			Assert.Contains("screen kept on", AppHost.After(output, "usb on"));
			Assert.DoesNotContain("screen kept on", AppHost.After(output, "usb off"));
		}

		[Fact]
		public void HarvestYearDefaultsToTheCurrentYearUnlessOneIsRemembered()
		{
			// ErntejahrSelection remembers its choice in SimpleStorage, so a fresh folder makes
			// the first selection start from nothing.
			SimpleStorage.Folder = AppHost.NewStorage();
			var years = new[] { "2020", "2021", "2022" };
			var selection = new ErntejahrSelection("years") { DefaultErntejahr = "2021" };
			selection.Update(years);
			Assert.Equal("2021", selection.CurrentSelection.Name);
			// Same key "years": the remembered 2021 wins over the new default 2022.
			selection = new ErntejahrSelection("years") { DefaultErntejahr = "2022" };
			selection.Update(years);
			Assert.Equal("2021", selection.CurrentSelection.Name);
			// Key "other" has nothing remembered and its default 2019 is not offered, so the
			// selection falls to 2020, the first year in the list.
			selection = new ErntejahrSelection("other") { DefaultErntejahr = "2019" };
			selection.Update(years);
			Assert.Equal("2020", selection.CurrentSelection.Name);
		}
	}
}
