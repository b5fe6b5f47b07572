/*
 * End-to-end tests that drive the app host with scripted taps and entries on the demo data. They
 * check the text it prints and the JSON it stores. Scripts are semicolon-separated commands; "tap
 * gN" appears to choose the Nth group of a form, "enter N text" fills row N, and "wait N" lets
 * time pass. Finished reads the stored finished records. InOrder checks that expected lines appear
 * in the given order. Most tests also restart the host on the same storage folder to show what
 * persists.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Recording field operations on the demo data through the host: records, drafts, planned bookings,
	/// new master data, fill assistant, time recording, the CAS variant, and the rules on the way.
	/// </summary>
	public class RecordTests
	{
		// New record "Gülle ausbringen" with the fields Am Bach and Große Breite chosen.
		const string NewRecordOnTwoFields = "menu Dokumentationen; tap 0; tap 2; tap g0; tap 5; tap 6; tap 0";
		// Fungizid A 1.5 kg/ha and water 200 l/ha on a new "Spritzen" on Am Bach and Große Breite.
		const string SprayingOnTwoFields = "menu Dokumentationen; tap 0; tap 4; tap g0; tap 5; tap 6; tap 0; tap g1; tap 2; tap 4; enter 2 1.5; tap 0; back; tap 3; tap 3; enter 2 200; tap 0; back; back";

		/// <summary>
		/// The finished-records file is an object whose property values are JSON strings, so each
		/// one is parsed again into its own record.
		/// </summary>
		static JObject[] Finished(string storage) => JObject.Parse(File.ReadAllText(Path.Combine(storage, "FinishedDocumentations.json")))
			.Properties().Select(p => JObject.Parse((string)p.Value)).ToArray();

		/// <summary>
		/// Each search starts where the previous part was found, so the parts must appear in this
		/// order. Because the start is the match's first character and not its end, the same text
		/// can satisfy two equal parts in a row.
		/// </summary>
		static void InOrder(string output, params string[] parts)
		{
			int at = 0;
			foreach (var part in parts)
			{
				at = output.IndexOf(part, at);
				Assert.True(at >= 0, "missing in order: " + part);
			}
		}

		[Fact]
		public void J06_J08_RecordFromStartToFinishIsListedAsNotYetSent()
		{
			var storage = AppHost.NewStorage();
			// The fields total 10.77 + 12.78 = 23.55 ha. 100 kg/ha on 23.5524 ha gives 2355.24 kg.
			// A total of 500 kg gives 500 / 23.5524 ≈ 21.23 kg/ha. The entry 2:30 becomes 2.5
			// hours.
			var output = AppHost.RunDemo(storage, NewRecordOnTwoFields
				+ "; tap g1; tap 1; tap 4; enter 2 100; tap 0; tap 5; enter 3 500; tap 0; back; back"
				+ "; tap g2; tap 5; tap 0; tap g3; tap 3; tap 0; enter 4 2:30; enter 12 Nasser Boden; tap 0");
			// The plugins give the machine the fields' area, machine and person the task's duration.
			InOrder(output, "> enter 4 2:30", "-- Schläge (23.55 ha)", "Ammonsulfatsalpeter  (100 kg/ha, 2355.24 kg gesamt)",
				"Kalkammonsalpeter  (21.23 kg/ha, 500 kg gesamt)", "Güllefass 18 m³  (23.55 ha, 2.5 Std)", "Hoffmann, Paul  (2.5 Std)",
				"-- Letzte Buchungen", "Gülle ausbringen  (Schläge: Am Bach, Große Breite; Mittel: Ammonsulfatsalpeter, Kalkam…; Maschinen: Güllefass 18 m³)");

			var record = Assert.Single(Finished(storage));
			Assert.False((bool)record["IsPublished"]);
			var content = JObject.Parse((string)record["Content"]);
			Assert.Equal(2.5, (double)content["GesamtDauerInH"]);
			Assert.Equal("Nasser Boden", (string)content["Bemerkung"]);
			Assert.Equal(new[] { "1288", "1292" }, content["Schlaege"].Select(s => (string)s["SchlagId"]));
			// The rate is stored per hectare, so rate times area must give back the 500 kg entered
			// as a total, to six digits.
			Assert.Equal(500, (double)content["Mittel"][1]["MengeProHa"] * 23.5524, 6);
			Assert.Equal(23.5524, (double)content["Maschinen"][0]["FlaecheInHa"], 6);
			Assert.Equal(2.5, (double)content["Personen"][0]["Stunden"]);
		}

		[Fact]
		public void J06_StartedTimerCountsWhileTheRecordIsShown()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(), "menu Dokumentationen; tap 0; tap 2; tap g0; tap 5; tap 0; tap g3; tap 3; tap 0; tap 3; wait 20");
			// Twenty seconds are about 0.0056 hours, shown rounded as 0.01 hours for the person
			// row.
			Assert.Contains("Hoffmann, Paul  (0.01 Std)", AppHost.After(output, "wait 20"));
		}

		[Fact]
		public void J07_DraftWithRunningTimerIsKeptAcrossARestartResumedAndFinished()
		{
			var storage = AppHost.NewStorage();
			var first = AppHost.RunDemo(storage, NewRecordOnTwoFields + "; tap 3; back");
			Assert.Contains("4    Gülle ausbringen  (Schläge: Am Bach, Große Breite)", first);

			var second = AppHost.Run(storage, "tap 4; tap 0");
			InOrder(second, "# Gülle ausbringen", "[Stopp]", "Am Bach (3)  (10.77 ha)", "Große Breite (5)  (12.78 ha)",
				"-- Letzte Buchungen", "Gülle ausbringen  (Schläge: Am Bach, Große Breite)");
			// Only the output of the final "tap 0" is checked. Above its recent-bookings header
			// the draft must be gone from the open list, since finishing it turns it into the
			// single finished record.
			var last = second.Substring(second.LastIndexOf("> tap 0"));
			Assert.DoesNotContain("Gülle ausbringen  (Schläge: Am Bach", last.Substring(0, last.IndexOf("-- Letzte Buchungen")));
			Assert.Single(Finished(storage));
		}

		[Fact]
		public void J07_DraftKeepsTheSeedRateMadeWithItsOwnKernelWeight()
		{
			var storage = AppHost.NewStorage();
			AppHost.RunDemo(storage, "");
			var file = Path.Combine(storage, "ManagementData.json");
			var data = JObject.Parse(File.ReadAllText(file));
			((JArray)data["Features"]).Add("AussaatKoernerProQm");
			File.WriteAllText(file, data.ToString());
			// Akteur (TKG 46) on Am Bach with 350 kernels/m², 95 % germination and a TKG of 50.
			AppHost.Run(storage, "menu Dokumentationen; tap 0; tap 1; tap g0; tap 5; tap 0; tap 5; tap 1; enter 9 350; enter 10 95; enter 8 50; back");
			var draft = AppHost.After(AppHost.Run(storage, "menu Dokumentationen; tap 4"), "tap 4");
			// The rate uses the draft's own TKG: 350 kernels/m² is 3.5 million per hectare, times
			// 50 g per 1000 is 175 kg, divided by 0.95 germination gives 184.21 kg/ha. The
			// variety's TKG of 46 is not used.
			InOrder(draft, "kg/ha = 184.21", "TKG = 50.00", "Körner je m² = 350.00");
		}

		[Fact]
		public void J09_PlannedBookingsAreSortedByDateAndStartARecordPrefilled()
		{
			var storage = AppHost.NewStorage();
			var output = AppHost.RunDemo(storage, "menu Dokumentationen; tap 1; tap 0");
			// 13 April, 27 May, 29 September 2021.
			InOrder(output, "-- Neue Aufträge", "1    Spritzen", "2    Aussaat", "3    Gülle ausbringen", "-- Offene Aufträge");
			InOrder(output, "> tap 1", "# Spritzen", "2021, 0:00", "Heideacker (8)  (8.8 ha)", "Ammonsulfatsalpeter  (180 kg/ha",
				"Herbizid C  (1.2 kg/ha", "Wasser  (200 l/ha", "Feldspritze 24 m  (8.8 ha", "Wagner, Lena",
				"-- Letzte Buchungen", "Spritzen  (Schläge: Heideacker");
			// The finished record keeps the planned booking's GUID, which links it to the booking
			// it was started from.
			Assert.Equal("KV214B6A58ANzYxNTQwNzQ3fDZ8VQ==", (string)JObject.Parse((string)Assert.Single(Finished(storage))["Content"])["PlanungsGUID"]);
		}

		/// <summary>
		/// Columns: host arguments, the script that creates the datum inside a record, the text
		/// showing it is already used in the record, the script that reopens its chooser, and the
		/// text listing it there.
		/// </summary>
		[Theory]
		[InlineData("", "tap g0; tap 2; enter 1 Neuland; enter 2 4.5; tap 0", "Neuland ()  (4.5 ha)", "tap g0", "Neuland ()  (ohne Frucht)")]
		[InlineData("", "tap g1; tap 1; tap 2; enter 1 Harnstoff; tap 2; tap 0; tap 0; enter 3 50; tap 0", "Harnstoff  (50 kg/ha", "tap g1; tap 1", "Harnstoff  (Düngemittel)")]
		[InlineData("", "tap g2; tap 2; enter 1 Walze 6 m; tap 0; tap 0", "Walze 6 m  (0 ha, 0 Std)", "tap g2", "Walze 6 m")]
		[InlineData("--cas", "tap 4; tap 0; tap 2; enter 1 Neuweizen; tap 2; tap 0; tap 0", "Winterweizen  (Neuweizen)", "tap 4; tap 0", "Neuweizen")]
		public void J10_NewMasterDatumIsPickedAtOnceListedInItsChooserAndQueued(string args, string create, string inRecord, string chooser, string listed)
		{
			var storage = AppHost.NewStorage();
			// The first script switches to the demo variant that matches the arguments; each has
			// its own position in the settings menu.
			var demo = args == "" ? "menu Einstellungen; tap 6; wait 1" : "menu Einstellungen; tap 3; wait 1";
			// A new "Gülle ausbringen", or for the CAS variant a new "Aussaat" (its seed chooser: crop, then variety).
			var record = args == "" ? "menu Dokumentationen; tap 0; tap 2; " : "menu Dokumentationen; tap 0; tap 1; ";
			var output = AppHost.Run(storage, demo + "; " + record + create + "; " + chooser, args);
			// Searching only after the first entry keeps the demo's own lists, printed earlier,
			// from satisfying the checks.
			var afterCreate = output.Substring(output.IndexOf("> enter 1 "));
			Assert.Contains(inRecord, afterCreate);
			// The listing must appear after the last command of the chooser script, so it comes
			// from the reopened chooser.
			Assert.Contains(listed, afterCreate.Substring(afterCreate.LastIndexOf("> " + chooser.Split("; ").Last())));
			// The datum's first word in the queue file shows it is waiting to be sent to the
			// server.
			Assert.Contains(listed.Split(' ')[0], File.ReadAllText(Path.Combine(storage, "QueuedStammdaten.json")));
		}

		[Fact]
		public void J10_MasterDataMadeOnTheDeviceIsKeptAcrossARestart()
		{
			var storage = AppHost.NewStorage();
			AppHost.RunDemo(storage, "menu Dokumentationen; tap 0; tap 2; tap g0; tap 2; enter 1 Neuland; enter 2 4.5; tap 0; tap g2; tap 2; enter 1 Walze 6 m; tap 0; tap 0; back");
			var output = AppHost.Run(storage, "menu Dokumentationen; tap 4; tap g0; back; tap g2");
			InOrder(output, "> tap 4", "Neuland ()  (4.5 ha)", "Walze 6 m  (0 ha, 0 Std)", "# Schlagauswahl", "Neuland ()  (ohne Frucht)", "# Maschinen", "Walze 6 m");
		}

		[Fact]
		public void J10_WithoutFarmsANewRecordFirstCreatesTheFarm()
		{
			var storage = AppHost.NewStorage();
			var root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Pflanzenbau.slnx")))
				root = Path.GetDirectoryName(root);
			var data = JObject.Parse(File.ReadAllText(Path.Combine(root, "008_PflanzenbauDroidFenriNia", "Assets", "DemoData.json")));
			// An empty farm list makes a new record ask for a farm first. Submitting the empty
			// farm form raises the incomplete-input alert before the name is entered.
			data["Betriebe"] = new JArray();
			File.WriteAllText(Path.Combine(storage, "ManagementData.json"), data.ToString());
			File.WriteAllText(Path.Combine(storage, "DemoBackend.json"), "{\"active\":\"true\"}");
			var output = AppHost.Run(storage, "tap 0; tap 0; enter 1 Hof Neu; tap 0");
			InOrder(output, "# Betrieb anlegen", "[Alert] Eingaben unvollständig", "Name des Betriebs = Hof Neu", "# Neue Dokumentation", "Gülle ausbringen");
			Assert.Contains("Hof Neu", File.ReadAllText(Path.Combine(storage, "QueuedStammdaten.json")));
		}

		[Fact]
		public void J19_FillAssistantFillsWithAPartAreaThenFinishes()
		{
			var storage = AppHost.NewStorage();
			var output = AppHost.RunDemo(storage, SprayingOnTwoFields
				+ "; tap 2; tap 0; tap 0; tap 6; tap 9; tap 0; tap 3; enter 4 4; tap 0; tap 0; tap 6; tap 9; tap 0; tap 2; back; tap 0");
			// At 200 l/ha, 5 ha need 1000 l. Fungizid A at 1.5 kg/ha gives 16.2 kg for 10.8 ha,
			// 7.5 kg for 5 ha, 10.2 kg for 6.8 ha and 19.2 kg for 12.8 ha. Am Bach's rest goes
			// from 10.77 − 5 = 5.77 to 10.77 − 4 = 6.77 ha once 4 ha are entered as done.
			InOrder(output, "# Schläge wählen", "Liter (5 ha) = 1000.00", "3 Füllungen", "Auswahl Anmischfläche (10.8 ha)", "Fungizid A  (16.2 kg)",
				"[Alert] Fehler: Nicht alle Mittel gefüllt",
				"# Befüllen", "Wasser  (1000 l)", "Gesamtfüllstand</b>  (1000)", "Fungizid A  (7.5 kg)",
				"# Schläge abschließen", "# Schläge bearbeitet", "Am Bach  (Rest: 5.77 ha)", "Fertiggestellt = 5.00",
				"Am Bach  (Rest: 6.77 ha)", "# Schläge wählen", "Am Bach  (6.77/10.8)", "Fungizid A  (10.2 kg)",
				"> tap 2", "Am Bach  (fertig)", "Fungizid A  (19.2 kg)",
				"-- Letzte Buchungen", "Spritzen  (Schläge: Am Bach, Große Breite; Mittel: Fungizid A, Wasser)");
		}

		[Fact]
		public void J19_LeftoverInTheTankIsSubtractedOnceFromTheFill()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(), SprayingOnTwoFields + "; tap 2; enter 3 3000; tap 0; enter 5 500; enter 3 12");
			var filled = AppHost.After(output, "enter 3 12");
			// At 200 l/ha, 12 ha need 2400 l. Minus 500 l left in the tank this gives 1900 l, so
			// the leftover is taken off only once.
			Assert.Contains("ha = 12.00", filled);
			Assert.Contains("Wasser  (1900 l)", filled);
		}

		[Fact]
		public void J20_TimeRecordingCountsTheDayWithBreaksAndEndingItStopsRunningRecords()
		{
			var storage = AppHost.NewStorage();
			AppHost.RunDemo(storage, "");
			// The demo data's features switch time recording on from the next start.
			var output = AppHost.Run(storage, "menu Dokumentationen; tap 0; tap 2; tap 3; back; menu Zeiterfassung; tap 0; tap 1; tap 1; enter 8 Regen; tap 2; yes; menu Dokumentationen; tap 4");
			Assert.Contains("== 0:Zeiterfassung | 1:Dokumentationen", output);
			InOrder(output, "[Stopp]", "# Zeiterfassung", "Bruttoarbeitszeit  (0 Std. 0 Min.)", "Pausen  (Noch keine Pause begonnen)",
				"> tap 0", "Brutto bisher", "> tap 1", "[Pause beenden]", "Pausen  (1 Pausen, 0 Std. 0 Min.)", "> tap 1", "[Pausen]",
				"[Alert] Arbeitstag beenden: Soll der Arbeitstag beendet werden?", "> yes", "Bruttoarbeitszeit", "Nettoarbeitszeit",
				"> tap 4", "# Gülle ausbringen", "[Start]");
			// The break remark entered before the day was ended is still shown after another
			// restart.
			Assert.Contains(" = Regen", AppHost.Run(storage, "menu Zeiterfassung"));
		}

		[Fact]
		public void J02_CasRecordsPickVarietyThroughCropAndProductThroughItsGroups()
		{
			var storage = AppHost.NewStorage();
			var output = AppHost.Run(storage, "menu Einstellungen; tap 3; wait 1; menu Dokumentationen"
				+ "; tap 0; tap 1; tap g0; tap 5; tap 0; tap 5; tap 0; tap 3; enter 6 180; tap 0"
				+ "; tap 0; tap 4; tap g0; tap 5; tap 0; tap g1; tap 1; tap 0; tap 3; enter 2 50; tap 0; back; back; back; tap 0; tap 7", "--cas");
			// The sowing total is 180 kg/ha on Am Bach's 10.7744 ha, which gives 1939.39 kg. At 50
			// kg/ha the same area gives 538.72 kg.
			InOrder(output, "# keine Frucht", "0  Winterweizen", "2  Silomais", "# Winterweizen", "Akteur", "Patras",
				"Winterweizen  (Akteur)", "kg gesamt = 1939.39",
				"# Düngemittel", "0  Mineraldünger", "1  Wirtschaftsdünger", "# Mineraldünger", "Kalkammonsalpeter",
				"Kalkammonsalpeter  (50 kg/ha, 538.72 kg gesamt)",
				"6    Spritzen  (Schläge: Am Bach; Mittel: Kalkammonsalpeter)", "7    Aussaat  (Schläge: Am Bach)",
				"# Aussaat", "Winterweizen  (Akteur)", "Menge  (180 kg/ha, 1939.39 kg gesamt)");
		}

		[Fact]
		public void ValidationStopsBadRecordsAndBadMasterData()
		{
			var output = AppHost.RunDemo(AppHost.NewStorage(), "menu Dokumentationen; tap 0; tap 2; tap 0; back"
				// 2e10 kg/ha on 0.1 ha: the per-hectare bound, not the total one.
				+ "; tap 4; tap g0; tap 5; tap 0; tap 5; enter 4 0.1; tap 0; tap g1; tap 1; tap 4; enter 2 20000000000; tap 0; back; back; tap 0; back"
				+ "; tap 0; tap 2; tap g0; tap 2; enter 2 4.5; tap 0; enter 1 Am Bach; tap 0");
			// The checks fire in this order: a record with no field, a rate above the per-hectare
			// limit, a field form missing its name, and a field name that already exists.
			InOrder(output, "[Alert] Keine Schläge gewählt: Bitte wählen Sie mindestens einen Schlag aus.",
				"[Alert] Zu viel Verbrauchsmittel angegeben: Bitte reduzieren Sie die Menge pro Hektar des Verbrauchsmittels Ammonsulfatsalpeter.",
				"[Alert] Eingaben unvollständig", "[Alert] Ungültige Eingabe: Ein Schlag mit dem Namen Am Bach existiert bereits");
			// None of the rejected records or master data reach the finished list, so the
			// recent-bookings section is never shown.
			Assert.DoesNotContain("-- Letzte Buchungen", output);
		}

		[Fact]
		public void PluginsKeepHarvestsToOneCropAddFieldGroupsAndFitTheTank()
		{
			var storage = AppHost.NewStorage();
			// Harvest on Hofstück (maize): wheat on Am Bach is refused, maize on Lange Wiese taken.
			var output = AppHost.RunDemo(storage, "menu Dokumentationen; tap 0; tap 3; tap g0; tap 6; tap 3; tap 8; tap 0; back"
				+ "; tap 0; tap 2; tap g0; tap 3; tap 0; back"
				+ "; " + SprayingOnTwoFields + "; tap 2; enter 3 4000; back; tap 2");
			// The harvest keeps only maize fields: 6.91 + 7.46 = 14.37 ha. Choosing the group
			// Nordfeld adds its three fields, 31.43 ha in all.
			InOrder(output, "# Mähdrusch", "-- Schläge (14.37 ha)", "Hofstück (6)  (6.91 ha)", "Lange Wiese (7)  (7.46 ha)", "dt/ha = 0.00",
				"# Schlaggruppen", "Nordfeld  (Fläche: 31.43 ha)", "Südfeld  (Fläche: 23.17 ha)",
				"-- Schläge (31.43 ha)", "Am Bach (3)", "Kirchweg (4)", "Große Breite (5)",
				// A 4000 l tank covers 20 ha: Am Bach (10.8 ha) fits, Große Breite (12.8 ha) no more.
				"> tap 2", "Liter (20 ha) = 4000.00", "1 Füllungen", "Auswahl Anmischfläche (10.8 ha)");
		}
	}
}
