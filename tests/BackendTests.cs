/*
 * Drives the example host through AppHost.Run with typed command scripts, pointing it at the
 * replacement server through the --server argument, and checks the screens it printed; one test
 * calls the converters directly instead. Most tests start from a fresh storage folder, and
 * SignedIn hands out one whose host has already signed in, so later runs on the same folder start
 * from that state. Two tests change files in the server's DataDir, which every test shares, and
 * restore or delete them in finally so later tests see the files as before. The local After takes
 * the last run of a command, while AppHost.After takes the first.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using StubServer;
using Xunit;

namespace Tests
{
	/// The FenriNia backend jobs (J08, J09, J11-J13) and the platform jobs (J21, J23), through the host
	/// and the replacement server.
	public class BackendTests
	{
		/// <summary>
		/// AppHost.ServerUrl starts the replacement server on first use, so building this argument
		/// is enough to have it running.
		/// </summary>
		static string Server => "--server " + AppHost.ServerUrl;

		/// <summary>
		/// The sign-in script types the password into row 2 and taps row 3; J11 uses the same steps
		/// with another password, so the only difference is what is typed.
		/// </summary>
		const string SignIn = "menu Einstellungen; enter 2 feldarbeit; tap 3; wait 4";
		/// <summary>
		/// Opens a new record; J08 expects the server to receive it with the activity name
		/// "Düngung".
		/// </summary>
		const string NewFertilizing = "menu Dokumentationen; tap 0; tap 3";
		/// <summary>
		/// Settings row that switches analytics on or off; the choice is kept in the storage folder
		/// between runs.
		/// </summary>
		const int AnalyticsRow = 21;

		/// What the host printed after the last time it ran the command.
		static string After(string output, string command) => output.Substring(output.LastIndexOf("> " + command));

		/// <summary>
		/// The host is started with this folder on every run, so its sign-in carries over: any
		/// later Run with the returned folder starts already signed in.
		/// </summary>
		static string SignedIn()
		{
			var storage = AppHost.NewStorage();
			Assert.Contains("synchronisieren", AppHost.Run(storage, SignIn, Server));
			return storage;
		}

		[Fact]
		public void J11_WrongPasswordIsRefusedWithAMessage()
		{
			// After on "tap 3" cuts the output from the login tap onward, so the checks below only
			// look at what the failed login showed.
			var output = After(AppHost.Run(AppHost.NewStorage(), "menu Einstellungen; enter 2 falsch; tap 3; wait 1", Server), "tap 3");
			Assert.Contains("-- Fehler beim Login", output);
			Assert.DoesNotContain("synchronisieren", output);
		}

		[Fact]
		public void J12_SignInBringsMasterDataFieldCardsAndPlannedTasks()
		{
			// Signs in, visits three screens, signs out (tap 1; tap 1; yes) and signs in again;
			// "menu Schlagkartei" runs twice, so AppHost.After finds the first sign-in's screen
			// and the local After finds the second one's.
			var output = AppHost.Run(AppHost.NewStorage(), SignIn + "; menu Schlagkartei; menu Dokumentationen; tap 0"
				+ "; menu Einstellungen; tap 1; tap 1; yes; wait 1; " + SignIn + "; menu Schlagkartei", Server);
			Assert.Contains("Betriebe  (Außenstelle Moorwiese, Hof Lindenbach)", AppHost.After(output, "menu Schlagkartei"));
			Assert.Contains("Pflanzenschutz  (Schläge: Großer Esch; Mittel: Input Classic", After(output, "menu Dokumentationen"));
			Assert.Contains("Bodenbearbeitung", After(output, "tap 0"));
			// Signed out and in again: the second sign-in reaches the same server.
			Assert.Contains("Betriebe  (Außenstelle Moorwiese, Hof Lindenbach)", After(output, "menu Schlagkartei"));
		}

		[Fact]
		public void J12_ServerDataWithoutOptionalValuesIsConverted()
		{
			// The activity comes with only an id and a name, so the converter must fall back to no
			// choice fields and an empty field list instead of failing.
			var activity = Pflanzenbau.FenriNiaToStammdatenConverter.ConvertTaetigkeit(JObject.Parse("{\"id\": \"t9\", \"activityName\": \"Walzen\"}"));
			Assert.Equal(("Walzen", 0, 0), (activity.Name, activity.AuswahlFelder.Length, activity.Template.Schlaege.Count));

			// The first field of the 2025 harvest year loses its main crop and gets a catch crop,
			// so the file tests both the missing value and the optional one.
			var cards = JObject.Parse(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "fieldcards.json")));
			var field = (JObject)((JProperty)cards["2025"].First).Value["field"];
			field["hauptFruchtKultur"] = null;
			field["zwischenFruchtKultur"] = "Senf";
			var kartei = Pflanzenbau.FenriNiaSchlagkarteiConverter.Convert(cards.ToString());
			// Every field of every year must become a card: for example, 3 fields under 2025 and 2
			// under 2024 give an expected count of 5.
			Assert.Equal(cards.Properties().Sum(y => ((JObject)y.Value).Count), kartei.Karten.Count);
			Assert.Contains("Senf", kartei.Früchte);
		}

		[Fact]
		public void J08_FinishedRecordIsReceivedByTheServer()
		{
			// Operations collects for the whole run, so the count taken here and
			// Skip(before).Single() require exactly one new operation from this host run.
			int before = FenriNiaBackend.Operations.Count;
			var output = AppHost.Run(SignedIn(), NewFertilizing + "; tap g0; tap 4; tap 0; tap 0; wait 1", Server);
			Assert.DoesNotContain("[Anlegen]", output);
			var received = FenriNiaBackend.Operations.Skip(before).Single();
			Assert.Equal("Düngung", (string)received["activityName"]);
			Assert.Equal("fld-1001", (string)received["assets"][0]["id"]);
		}

		[Fact]
		public void J09_PlannedTaskArrivesWithANoticeWhoseLinkOpensThePlannedBookings()
		{
			// The notice is printed on whichever screen is open; "notification 0" then follows its
			// link.
			var output = AppHost.Run(AppHost.NewStorage(), SignIn + "; menu Wetter; notification 0", Server);
			Assert.Contains("notification 0: Neue Planbuchung empfangen", After(output, "menu Wetter"));
			var opened = After(output, "notification 0");
			Assert.Contains("# Dokumentationen", opened);
			Assert.Contains("-- Neue Aufträge", opened);
		}

		[Fact]
		public void J13_NewCatalogueItemIsListedAfterSyncAndUsableOnceActivated()
		{
			var storage = SignedIn();
			// The original text is kept so finally can put the shared catalogue back for later
			// tests.
			var file = Path.Combine(StubServer.Server.DataDir, "catalog.json");
			var original = File.ReadAllText(file);
			try
			{
				var catalog = JObject.Parse(original);
				((JArray)catalog["fertilizers"]).Add(new JObject { ["id"] = "cat-fert-test", ["name"] = "Testdünger T", ["unit"] = "MASS_KG", ["type"] = "NITROGEN" });
				File.WriteAllText(file, catalog.ToString());
				var listed = After(AppHost.Run(storage, "menu Einstellungen; tap 2; wait 2; menu Verwalten; tap 1", Server), "tap 1");
				// The captured group is the row number in front of the name, which the second run
				// taps to activate the item.
				var row = Regex.Match(listed, @"(\d+)  Testdünger T  \(Stickstoffdünger\)");
				Assert.True(row.Success, listed);

				var output = AppHost.Run(storage, "menu Verwalten; tap 1; tap " + row.Groups[1].Value + "; wait 1; " + NewFertilizing + "; tap g1; tap 1", Server);
				// The text before "> menu Dokumentationen" is the screen printed after tapping the
				// row; the new item must no longer appear there, while the last "tap 1" screen,
				// inside the new record, must list it.
				Assert.DoesNotContain("Testdünger T", After(output, "tap " + row.Groups[1].Value).Split("> menu Dokumentationen")[0]);
				Assert.Contains("Testdünger T", After(output, "tap 1"));
			}
			finally
			{
				// Restores the shared file even when an assertion above failed.
				File.WriteAllText(file, original);
			}
		}

		[Fact]
		public void J11_SignOutClearsLocalData()
		{
			// Uses the same sign-out steps as J12, then opens the two screens that held server
			// data.
			var output = AppHost.Run(SignedIn(), "menu Einstellungen; tap 1; tap 1; yes; wait 1; menu Schlagkartei; menu Dokumentationen", Server);
			Assert.Contains("Anmeldung starten", After(output, "yes"));
			Assert.Contains("Keine Schlagkartei-Daten vorhanden", After(output, "menu Schlagkartei"));
			Assert.Contains("Jetzt dokumentieren", After(output, "menu Dokumentationen"));
		}

		[Fact]
		public void J21_OperatorMessageIsShownOnce()
		{
			var args = Server;
			// Written before the host starts, so the host finds the message when it asks the
			// server at startup.
			var file = Path.Combine(StubServer.Server.DataDir, "messages", "userMessage_android_1.0.0.json");
			File.WriteAllText(file, "{\"showOnlyOnce\":true,\"title\":{\"de\":\"Hinweis\"},\"message\":{\"de\":\"Wartung am Sonntag\"},\"closeBtnVisible\":true,\"closeBtnTitle\":{\"de\":\"OK\"}}");
			try
			{
				var storage = AppHost.NewStorage();
				// Both runs use one storage folder: the first shows the alert and "yes" closes it;
				// the second must show nothing because showOnlyOnce was remembered.
				Assert.Contains("[Alert] Hinweis: Wartung am Sonntag [OK]", AppHost.Run(storage, "wait 1; yes", args));
				Assert.DoesNotContain("[Alert]", AppHost.Run(storage, "wait 1", args));
			}
			finally
			{
				// Deletes the message so other runs on the shared server get none.
				File.Delete(file);
			}
		}

		[Fact]
		public void J21_ReviewPromptAfterAFinishedRecordOpensTheStore()
		{
			// The record is finished before the prompt appears; "yes" accepts it and the opened
			// link is checked on the screen after that answer.
			var output = AppHost.Run(SignedIn(), "menu Einstellungen; tap 0; tap 1; tap 1; " + NewFertilizing + "; tap g0; tap 5; tap 0; tap 0; wait 1; yes", Server);
			Assert.Contains("[Alert] Gefällt Ihnen die App?", output);
			Assert.Contains("[Opened] https://play.google.com/store/apps/details?id=com.fenrinia365.pflanzenbau", After(output, "yes"));
		}

		[Fact]
		public void J21_AnalyticsEventsAreLoggedOnlyWithTheOptIn()
		{
			var storage = AppHost.NewStorage();
			// Three runs on one folder: after the first tap the next run logs active_usage, and
			// after the second tap the third run logs nothing, so each tap flips the stored
			// choice.
			Assert.DoesNotContain("[Analytics]", AppHost.Run(storage, "menu Einstellungen; tap " + AnalyticsRow));
			Assert.Contains("[Analytics] active_usage", AppHost.Run(storage, "menu Einstellungen; tap " + AnalyticsRow));
			Assert.DoesNotContain("[Analytics]", AppHost.Run(storage, "menu Schlagkartei"));
		}

		[Fact]
		public void J23_PlannedBookingsLinkAndDebugSwitchOpenTheOverviewAlsoWithTimeRecording()
		{
			var storage = AppHost.NewStorage();
			// The first run only loads the demo into the storage folder; the second run works on
			// that data.
			AppHost.RunDemo(storage, "", Server);
			var output = AppHost.Run(storage, "menu Einstellungen; tap 0; tap 8; menu Wetter; notification 0; menu Einstellungen; tap 2", Server);
			Assert.Contains("0:Zeiterfassung", output);
			// Both the notice link and settings row 2 must open the planned bookings overview,
			// also with time recording shown.
			Assert.Contains("# Dokumentationen", After(output, "notification 0"));
			Assert.Contains("# Dokumentationen", After(output, "tap 2"));
		}

		[Fact]
		public void J23_RegisterButtonOpensTheRegistrationPage()
		{
			// No server argument: opening the registration page needs no backend.
			var output = AppHost.Run(AppHost.NewStorage(), "menu Einstellungen; tap 4");
			Assert.Contains("[Opened] https://app.365fenrinia.com/365FenriNia/dist/index.html#/register", After(output, "tap 4"));
		}
	}
}
