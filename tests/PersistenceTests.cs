/*
 * Persistence tests that run the app host on prepared storage folders. They check that records,
 * drafts and master data survive a restart. They also check that files in older stored formats are
 * upgraded at start and that corrupt files are replaced. DemoStorage prepares a folder with the
 * demo backend already marked active and the given files written into it. Stored and Version read
 * the JSON the app wrote back, so tests can check both the screen output and the upgraded files.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Data kept across restarts, and stored files of older app versions upgraded at start (J22).
	/// </summary>
	public class PersistenceTests
	{
		/// <summary>
		/// Path to the demo data asset in the repo. Tests edit a copy of it to build older or
		/// broken variants.
		/// </summary>
		static readonly string DemoData = Path.Combine(FindRoot(), "008_PflanzenbauDroidFenriNia", "Assets", "DemoData.json");

		static string FindRoot()
		{
			var dir = AppContext.BaseDirectory;
			// Climbs from the build output to the directory holding the solution file, which is
			// the repo root.
			while (!File.Exists(Path.Combine(dir, "Pflanzenbau.slnx")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}

		/// <summary>A fresh storage folder with the demo as active backend and the given stored files.</summary>
		static string DemoStorage(params (string File, string Text)[] files)
		{
			var storage = AppHost.NewStorage();
			// Marks the demo as the active backend, so the app starts on the files written below
			// instead of importing demo data.
			File.WriteAllText(Path.Combine(storage, "DemoBackend.json"), "{\"active\":\"true\"}");
			foreach (var (file, text) in files)
				File.WriteAllText(Path.Combine(storage, file), text);
			return storage;
		}

		static JObject Stored(string storage, string file) => JObject.Parse(File.ReadAllText(Path.Combine(storage, file)));

		/// <summary>
		/// Reads the persistence version the app recorded for one stored area, such as
		/// "managementData" or "kartei".
		/// </summary>
		static string Version(string storage, string key) => (string)Stored(storage, "persistenceVersion.json")[key];

		[Fact]
		public void J22_DataDraftsAndFinishedRecordsAreKeptAcrossARestart()
		{
			var storage = AppHost.NewStorage();
			// A draft (new Aussaat with a remark), and the planned Spritzen on Heideacker sent.
			AppHost.RunDemo(storage, "menu Dokumentationen; tap 0; tap 1; enter 6 Entwurf vom Test; back; tap 1; tap 0");

			var output = AppHost.Run(storage, "menu Schlagkartei; menu Dokumentationen; tap 4");
			Assert.Contains("  (Demobetrieb Hof Sonnenfeld", output);
			Assert.Contains("-- Letzte Buchungen", output);
			Assert.Contains("Spritzen  (Schläge: Heideacker; Mittel: Ammonsulfatsalpeter, Kalkam", output);
			Assert.Contains("4    Aussaat  (Noch keine Schläge ausgewählt)", output);
			Assert.Contains(" = Entwurf vom Test", output);
		}

		[Fact]
		public void J22_MasterDataWithoutUnitsGetsAllUnits()
		{
			var old = JObject.Parse(File.ReadAllText(DemoData));
			// Removing the units list makes the stored data look like a file written before units
			// existed.
			old.Remove("Einheiten");
			var storage = DemoStorage(("ManagementData.json", old.ToString()));

			var output = AppHost.Run(storage, "menu Dokumentationen; tap 0");
			Assert.Contains("# Neue Dokumentation", output);
			Assert.Contains("  Mähdrusch", output);
			var units = Stored(storage, "ManagementData.json")["Einheiten"].Select(u => (string)u["Id"]).ToList();
			// Every known unit code, and the units the products and crops name ("9" only there).
			Assert.Contains("MASS_KG", units);
			Assert.Contains("LIQUID_HL", units);
			Assert.Contains("9", units);
			// After the upgrade the management data's persistence version is recorded as "1".
			Assert.Equal("1", Version(storage, "managementData"));
		}

		[Fact]
		public void J22_FieldCardsWithNullListsAndNoFruitListAreUpgraded()
		{
			// The doubled braces are literal JSON braces for string.Format. {0} fills Id, SchlagId
			// and Nummer, {1} the name, {2} the area and {3} the crop. The info lists are null and
			// there is no top-level fruit list, which is the old layout.
			const string card = "{{\"Id\":\"{0}\",\"SchlagId\":\"{0}\",\"Name\":\"{1}\",\"Nummer\":\"{0}\",\"Flaeche\":{2},\"Erntejahr\":\"2021\",\"Betrieb\":\"Hof\","
				+ "\"AktuelleFrüchte\":[{{\"Name\":\"{3}\",\"Fläche\":{2}}}],\"aktuelleFrüchteSummary\":\"{3}\",\"PflanzenschutzInfo\":null,\"DüngeInfos\":null,\"BemerkungInfos\":null}}";
			var kartei = "{\"AktuellesErntejahr\":\"2021\",\"Betriebe\":[\"Hof\"],\"Karten\":["
				+ string.Format(card, "1", "Am Bach", "10.5", "Winterweizen") + "," + string.Format(card, "2", "Kirchweg", "7.5", "Winterraps") + "]}";
			var storage = DemoStorage(("ManagementData.json", File.ReadAllText(DemoData)), ("JournalIndex.json", kartei));

			var output = AppHost.Run(storage, "menu Schlagkartei");
			Assert.Contains("Winterraps  (ein Schlag, 7.5 ha)", output);
			Assert.Contains("Winterweizen  (ein Schlag, 10.5 ha)", output);
			var stored = Stored(storage, "JournalIndex.json");
			// The upgrade builds the fruit list from the cards' crops in sorted order and turns
			// null info lists into arrays.
			Assert.Equal(new[] { "Winterraps", "Winterweizen" }, stored["Früchte"].Select(f => (string)f));
			Assert.Equal(JTokenType.Array, stored["Karten"][0]["DüngeInfos"].Type);
			Assert.Equal("2", Version(storage, "kartei"));
		}

		[Fact]
		public void J22_OldStoredCredentialsAreDroppedAndTheTesterLoginIsKept()
		{
			var storage = AppHost.NewStorage();
			// The old layout stores Credentials as a JSON string holding a single user name and
			// password.
			var backend = new JObject { ["URL"] = AppHost.ServerUrl, ["Credentials"] = "{\"Username\":\"altuser\",\"Password\":\"alt\"}" };
			File.WriteAllText(Path.Combine(storage, "FenriNiaBackend.json"), backend.ToString());

			// The stored host is kept: the login goes to the replacement server and loads its fields.
			var output = AppHost.Run(storage, "menu Einstellungen; enter 2 feldarbeit; tap 3; wait 3; menu Schlagkartei");
			Assert.Contains("Betriebe  (Außenstelle Moorwiese, Hof Lindenbach)", output);
			Assert.Equal("1", Version(storage, "FenriNiaBackend"));

			// An empty script only starts and stops the app, so whatever the start writes is on
			// disk afterwards.
			AppHost.Run(storage, "");
			var logins = JObject.Parse((string)Stored(storage, "FenriNiaBackend.json")["Credentials"]);
			// The stored credentials are now an object keyed by user name. Only the login made in
			// this run remains.
			Assert.Equal(new[] { "testuser" }, logins.Properties().Select(p => p.Name));
		}

		[Fact]
		public void UnreadableStoredFilesDoNotStopTheStart()
		{
			// Both files are truncated JSON and cannot be parsed.
			var storage = DemoStorage(("ManagementData.json", "{\"Schlaege\": ["), ("JournalIndex.json", "{\"Karten\": ["));

			// The demo loads its data anew.
			var output = AppHost.Run(storage, "wait 1; menu Schlagkartei");
			Assert.Contains("  (Demobetrieb Hof Sonnenfeld", output);
		}
	}
}
