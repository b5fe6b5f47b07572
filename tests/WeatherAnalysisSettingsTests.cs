/*
 * Checks the weather forecast, the analysis screens, settings that outlast a restart, the
 * information pages, the server choice and radar frame URLs by running the app on scripted
 * commands and searching its text output. Several tests run the app more than once on one storage
 * to show that state carries over a restart. Screens are cut out with AppHost.After; where a
 * command repeats, an index found by searching for its echoed "> command" text is passed as the
 * point to search from.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Pflanzenbau;
using Xunit;

namespace Tests
{
	public class WeatherAnalysisSettingsTests
	{
		/// <summary>
		/// Counts the forecast days by the exact opening tag, so any change to that markup makes
		/// the count zero.
		/// </summary>
		static int Days(string screen) => Regex.Matches(screen, "<div class=\"day\">").Count;

		[Fact]
		public void J16_WeekForecastForThePositionThenForTheFixedPlaceAfterARestart()
		{
			var storage = AppHost.NewStorage();
			var server = "--server " + AppHost.ServerUrl;
			// Wetter is opened once before pos, giving the no-position message, then again after
			// it; tap 16 under Einstellungen then fixes the place shown after wait 2.
			var output = AppHost.Run(storage, "menu Wetter; pos 52.27 8.05; menu Einstellungen; menu Wetter; wait 1; menu Einstellungen; tap 16; wait 2", server);
			Assert.Contains("Ihr Standort ist nicht bekannt.", AppHost.After(output, "menu Wetter"));
			var week = AppHost.After(output, "wait 1");
			Assert.Equal(7, Days(week));
			// Without Singleline mode "." stops at line breaks, so temperature, wind, humidity and
			// precipitation must be on one line.
			Assert.Matches("-?\\d+ &#176;C</div>.*\\d+ km/h</div><div>\\d+ % rh</div>.*\"precipitation\">[\\d.]+ mm<", week);
			Assert.Contains("Wetterstandort fixieren [x]  (Neumarkt, Osnabrück)", AppHost.After(output, "wait 2"));

			// No position after the restart: the fixed place gives the same week.
			var fixedPlace = AppHost.After(AppHost.Run(storage, "menu Wetter; wait 1", server), "wait 1");
			// Only the part from <body> on is compared, so the fixed place must give exactly the
			// same rendered week.
			Assert.Equal(week.Substring(week.IndexOf("<body>")), fixedPlace.Substring(fixedPlace.IndexOf("<body>")));

			// The weather service is away: the app's own message.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var away = new UriBuilder(AppHost.ServerUrl) { Port = ((IPEndPoint)probe.LocalEndpoint).Port }.Uri.ToString().TrimEnd('/');
			probe.Stop();
			var down = AppHost.After(AppHost.Run(storage, "menu Wetter; wait 1", "--server " + away), "wait 1");
			Assert.Contains("Die Wettervorhersage konnte nicht geladen werden.", down);
			// On failure no day blocks may be drawn at all, not just the message.
			Assert.Equal(0, Days(down));
		}

		[Fact]
		public void J17_WorkStatusListsDoneAndOpenFieldsPerProductPeriodCropAndVariety()
		{
			var storage = AppHost.NewStorage();
			AppHost.RunDemo(storage, "");
			// Harvest year 2021, period 3 months, product Kalkammonsalpeter; then crop Winterweizen, variety Akteur.
			var output = AppHost.Run(storage, "menu Analyse; tap 1; tap 0; tap 3; tap 0; tap 4; tap 3; back; tap 0; tap 6; tap 3; tap 1; tap 5; back; tap 6; back; tap 1; tap 3; tap 2; tap 1; tap 3; tap 1");
			Assert.Contains("Düngesaldo", AppHost.After(output, "menu Analyse"));
			// Searching from the "> tap 4" echo picks the tap 3 after it, not the earlier one.
			var twoWeeks = AppHost.After(output, "tap 3", output.IndexOf("> tap 4"));
			Assert.Contains("Herbizid A", twoWeeks);
			Assert.DoesNotContain("Kalkammonsalpeter", twoWeeks);
			var done = AppHost.After(output, "tap 5");
			Assert.Contains("Durchschnittsmenge  (200 kg / ha)", done);
			Assert.Contains("Am Bach  (Aussaat: ", done);
			Assert.Contains("Kirchweg  (Aussaat: ", done);
			Assert.Contains("Menge: 200 kg / ha", done);
			// Starting at "> tap 5" picks the tap 6 that follows it.
			var open = AppHost.After(output, "tap 6", output.IndexOf("> tap 5"));
			Assert.Contains("Unfertige Schläge (4)", open);
			Assert.Contains("Heideacker", open);
			Assert.Contains("Hofstück", open);
			// LastIndexOf picks the final tap 3, so this is the screen after the very last
			// command.
			var variety = AppHost.After(output, "tap 1", output.LastIndexOf("> tap 3"));
			Assert.Contains("Aktuelle Sorte  (Akteur)", variety);
			Assert.Contains("Fertige Schläge (1)", variety);
			Assert.Contains("Unfertige Schläge (1)", variety);
		}

		[Fact]
		public void J17_FertiliserBalanceShowsTheNutrientPerFieldAndProduct()
		{
			var storage = AppHost.NewStorage();
			AppHost.RunDemo(storage, "");
			var output = AppHost.Run(storage, "menu Analyse; tap 1; tap 0; tap 4; tap 1; tap 1; tap 0; tap 1");
			var wheat = AppHost.After(output, "tap 4");
			Assert.Contains("Nährstoff  (N)", wheat);
			Assert.Contains("<script src=\"highcharts.js\"></script>", wheat);
			Assert.Contains("categories: [ 'Am Bach',]", wheat);
			// \s* allows any whitespace, line breaks included, between the series name and its
			// data; the single value 54 belongs to Am Bach.
			Assert.Matches("name: 'Kalkammonsalpeter',\\s*data: \\[54\\]", wheat);
			// The search starts at the first "> tap 1" after "> tap 4"; adding 1 steps past it, so
			// After finds the second tap 1, which chose Winterraps.
			var rape = AppHost.After(output, "tap 1", output.IndexOf("> tap 1", output.IndexOf("> tap 4")) + 1);
			Assert.Contains("Früchte  (Winterraps)", rape);
			Assert.Contains("categories: [ 'Kirchweg',]", rape);
			// Starting at the "> tap 0" after "> tap 4" gives the last tap 1, after the nutrient
			// changed to P.
			var phosphorus = AppHost.After(output, "tap 1", output.IndexOf("> tap 0", output.IndexOf("> tap 4")));
			Assert.Contains("Nährstoff  (P)", phosphorus);
			Assert.Contains("Zu Ihrer Auswahl liegen keine Nährstoffgaben vor.", phosphorus);
		}

		[Fact]
		public void J18_SettingsAreKeptAcrossARestartAndAct()
		{
			var storage = AppHost.NewStorage();
			// Send the planned Spritzen, start a new Spritzen (suggested from it), then: suggestions off,
			// GPS detection off, sort by number, a map tap opens a new record.
			var before = AppHost.RunDemo(storage, "menu Dokumentationen; tap 1; tap 0; tap 0; tap 4; back; menu Einstellungen; tap 3; tap 4; tap 6; tap 1; tap 8; tap 1");
			Assert.Contains("Ammonsulfatsalpeter  (180 kg/ha, 0 kg gesamt)", AppHost.After(before, "tap 4"));
			// This second run uses the same storage, so every check below rests on the settings
			// saved by the first run.
			var output = AppHost.Run(storage, "menu Schlagkartei; tap 4; menu Karte; maptap 51.9835 7.437; menu Dokumentationen; tap 0; tap 4; back; tap 1; tap 3; pos 51.9835 7.437; wait 11");
			var cards = AppHost.After(output, "tap 4");
			// Sorting by number puts Am Bach's entry before Kirchweg's in the card list.
			Assert.True(cards.IndexOf("0  3  (10.77 ha, Am Bach)") < cards.IndexOf("1  4  (7.88 ha, Kirchweg)"));
			Assert.Contains("map:   3 @ 51.9835, 7.437", AppHost.After(output, "menu Karte"));
			Assert.Contains("# Neue Dokumentation   (back: Karte)", AppHost.After(output, "maptap 51.9835 7.437"));
			var newRecord = AppHost.After(output, "tap 4", output.IndexOf("> menu Dokumentationen"));
			Assert.Contains("# Spritzen", newRecord);
			Assert.DoesNotContain("Ammonsulfatsalpeter", newRecord);
			Assert.Contains("[Stopp]", AppHost.After(output, "tap 3"));
			// Searching the whole second run shows that GPS field detection stayed off after the
			// restart.
			Assert.DoesNotContain("Automatische Schlagerkennung", output);
		}

		[Fact]
		public void J18_AboutImprintPrivacyAndLicencesAreReadable()
		{
			// Each page is opened from Einstellungen, with back returning there before the next
			// tap.
			var output = AppHost.Run(AppHost.NewStorage(), "menu Einstellungen; tap 18; back; tap 19; back; tap 20");
			Assert.Contains("Version  (1.0.0)", AppHost.After(output, "menu Einstellungen"));
			Assert.Contains("<h3>Impressum</h3><p>365FenriNia ist ein Angebot", AppHost.After(output, "tap 18"));
			Assert.Contains("Nutzungsstatistiken werden nur erhoben, wenn Sie dem", AppHost.After(output, "tap 19"));
			Assert.Contains("<b>Newtonsoft.Json</b>", AppHost.After(output, "tap 20"));
		}

		[Fact]
		public void J18_TheTestersServerChoiceSetsTheBackendHost()
		{
			var storage = AppHost.NewStorage();
			// tap 17 is repeated seven times; enter 1 then sets the server URL and enter 4 a text
			// field before tap 5 and wait 3.
			var output = AppHost.Run(storage, "menu Einstellungen; tap 17; tap 17; tap 17; tap 17; tap 17; tap 17; tap 17; enter 1 "
				+ AppHost.ServerUrl + "; enter 4 feldarbeit; tap 5; wait 3");
			// LastIndexOf finds the last "> tap 17", so this reads the screen after the seventh
			// tap.
			Assert.Contains("1    URL = https://test-api.backend.example", AppHost.After(output, "tap 17", output.LastIndexOf("> tap 17")));
			Assert.Contains("testuser  (gerade eben)", AppHost.After(output, "wait 3"));
			// The restart on the same storage shows farms loaded from the chosen server.
			var restarted = AppHost.Run(storage, "menu Schlagkartei");
			Assert.Contains("Betriebe  (Außenstelle Moorwiese, Hof Lindenbach)", AppHost.After(restarted, "menu Schlagkartei"));
		}

		[Fact]
		public void RadarFramesGuessedAfterTheIndexCarryUtcTimes()
		{
			// TZ is saved, set to a zone that differs from UTC and restored in finally;
			// ClearCachedData makes TimeZoneInfo reread the zone both times.
			var tz = Environment.GetEnvironmentVariable("TZ");
			Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
			TimeZoneInfo.ClearCachedData();
			try
			{
				var last = DateTime.UtcNow.AddHours(-1);
				var urls = RainImagesDownloader.GetRadarImageUrls(new JObject { ["files"] = new JArray($"http://radar/pub/radar/{last:yyyyMMdd}/RADAR_de_gmap_{last:HHmm}.png") });
				// From a single indexed frame six URLs result, the last one built 25 minutes after
				// it and formatted from the UTC time.
				Assert.Equal(6, urls.Count);
				var guessed = last.AddMinutes(25);
				Assert.EndsWith($"/pub/radar/{guessed:yyyyMMdd}/RADAR_de_gmap_{guessed:HHmm}.png", urls[5]);
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", tz);
				TimeZoneInfo.ClearCachedData();
			}
		}
	}
}
