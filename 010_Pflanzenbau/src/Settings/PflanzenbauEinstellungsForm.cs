/*
 * Builds the crop-farming settings screen as headed groups: pairing, documentation options,
 * field-card sorting, map tap target, weather location, the settings of active plugins and the
 * About group. Each selection item is seeded from its stored value when it is built and writes
 * back to that store from its change handler, so there is no separate save step. The fixed weather
 * place is kept on the weather forecast form, which is found among the screen's root forms.
 * Ticking it checks location access, takes the form's existing place or the last known position,
 * and names a new place by geocoding. Every time the form is shown, the location state is checked
 * again.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using BrabeTia;
using PerpetualEngine;
using PerpetualEngine.Storage;
using ManagementBase;
using BrabeTia.InputForm;
using Pflanzenbau.DocumentationPlugins;
using RainometerLib;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Settings
{
	public class PflanzenbauEinstellungsForm : EinstellungsForm
	{
		private SingleSelectionItem schlagkartenSortierungSelection;
		private SingleSelectionItem schlagAuswahlAktion;
		private SelectableItem fixedLocation;
		private SelectableItem gpsSchlagerkennung;

		/// <summary>
		/// Looked up among the screen's root forms by its translated title on every access rather
		/// than stored in a field.
		/// </summary>
		WeatherForm WeatherForm => SharedApp.Screen.GetRootForm( Translate.WeatherForecast ) as WeatherForm;

		public PflanzenbauEinstellungsForm()
		{
			// Only test users get the test-user form, and it is placed ahead of every other entry.
			if ( SharedManagementApp.Instance.IsTestUser() )
			{
				Add( new TestUserForm() );
			}

			AddKopplungsGroup();

			AddHeadline( ManagementBase.Translate.Dokumentationen );
			AddVorauswahlFilter();
			AddGpsSchlagerkennung();

			AddHeadline( Pflanzenbau.Translate.Schlagkartei );
			AddSchlagkartenSortierung();

			AddHeadline( Pflanzenbau.Translate.Karte );
			AddMapTarget();

			AddHeadline( Pflanzenbau.Translate.WeatherForecast );
			AddFixedWeatherLocation();

			// Settings of each active documentation plugin come after the built-in groups and
			// before the About group.
			DokumentationsForm.Plugins.GetActive().ForEach( p => AddAll( p.Settings ) );

			Add( new AboutGroup() );

			// Runs on every show. With location on, re-applying the fixed state refreshes the
			// place summary. With location off, GPS field detection is switched off and both
			// location check marks are cleared.
			Show += () =>
			{
				if ( LocationManager.IsLocationEnabled() )
				{
					// update text
					SetFixedLocation( WeatherForm.FixedLocation != null );
				}
				else
				{
					GpsSchlagerkennung.IsActive = false;
					gpsSchlagerkennung.Selected = false;
					fixedLocation.Selected = false;
				}
			};
		}

		void AddSchlagkartenSortierung()
		{
			var available = new List<SelectableItem>
			{
				new SelectableItem( Translate.nachName, SchlagSortierung.Option.ByName.ToString() ),
				new SelectableItem( Translate.nachNummer, SchlagSortierung.Option.ByNumber.ToString() ),
			};

			schlagkartenSortierungSelection = new SingleSelectionItem( Translate.Sortierung, available );
			// The options carry enum names as their data, so the stored value is selected by its
			// name here and parsed back with ToEnum in the change handler.
			schlagkartenSortierungSelection.Select( SharedPflanzenbauApp.SchlagSortierung.Value.ToString() );

			Add( schlagkartenSortierungSelection );
			schlagkartenSortierungSelection.ValueChanged += SchlagSortierungChanged;
		}

		void SchlagSortierungChanged( SelectableItem s )
		{
			var sortierung = (s.Data as string).ToEnum<SchlagSortierung.Option>();
			SharedPflanzenbauApp.SchlagSortierung.Value = sortierung;
		}

		void AddMapTarget()
		{
			var available = new List<SelectableItem>
			{
				new SelectableItem( Translate.Karteikarte, MapDestination.Option.Karteikarte.ToString() ),
				new SelectableItem( Translate.NeueDokumentation, MapDestination.Option.Dokumentation.ToString() ),
			};

			schlagAuswahlAktion = new SingleSelectionItem( Translate.Schlagauswahl, available );
			// Uses the same enum-name round trip as the sorting selection, with
			// MapDestination.Value as the store.
			schlagAuswahlAktion.Select( MapDestination.Value.ToString() );

			Add( schlagAuswahlAktion );
			schlagAuswahlAktion.ValueChanged += SchlagAuswahlActionChanged;
		}

		void SchlagAuswahlActionChanged( SelectableItem m )
		{
			MapDestination.Value = (m.Data as string).ToEnum<MapDestination.Option>();
		}

		void AddFixedWeatherLocation()
		{
			fixedLocation = new SelectableItem( Translate.WetterstandortFixieren, SelectableItem.SelectionStyle.CheckMark ) { LongSummary = true };
			fixedLocation.Selected = WeatherForm.FixedLocation != null;

			// Ticking first awaits the location check and undoes the tick if the check fails.
			// Unticking clears the stored place at once.
			fixedLocation.SelectionChanged += async ( s ) =>
			{
				if ( s.Selected )
				{
					var locationEnabled = await IsFixedLocationAllowed();

					if ( locationEnabled )
					{
						SetFixedLocation( true );
					}
					else
					{
						fixedLocation.Selected = false;
					}
				}
				else
				{
					SetFixedLocation( false );
				}
			};

			Add( fixedLocation );
		}

		/// <summary>
		/// Returns false only after the user has confirmed the alert for the current platform.
		/// Other platforms get a fixed German message.
		/// </summary>
		async Task<bool> IsFixedLocationAllowed()
		{
			if ( !LocationManager.IsLocationEnabled() )
			{
				if ( We.Are.iOS )
				{
					await SharedApp.Screen.ShowAlertMessage( BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassIhrePositionVerwendenDarfEinstellungenDatenschutzOrtungsdienste ).Confirmed();
				}
				else if ( We.Are.Android )
				{
					await SharedApp.Screen.ShowAlertMessage( BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassStandortVerwendetWerdenDarf ).Confirmed();
				}
				else
				{
					await SharedApp.Screen.ShowAlertMessage( "Fehler", "Position unbekannt", "Ok", null ).Confirmed();
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// This is async void, so callers go on before naming finishes. The item stays disabled
		/// until the try block ends, whether it succeeds or fails.
		/// </summary>
		async void SetFixedLocation( bool isLocationFixed )
		{
			if ( isLocationFixed )
			{
				try
				{
					fixedLocation.Enabled = false;

					// A place that is already fixed is reused; otherwise the last known position
					// becomes the new place.
					var fixedPosition = WeatherForm.FixedLocation ?? new SimplePosition( LocationManager.LastLocation.Latitude, LocationManager.LastLocation.Longitude );
					// A position whose text is empty has no name yet, so it is geocoded before its
					// text becomes the summary.
					if ( fixedPosition.ToString() == "" )
						await NameByGeocoding( fixedPosition );

					fixedLocation.Summary = fixedPosition.ToString();
					WeatherForm.FixedLocation = fixedPosition;
				}
				catch ( Exception )
				{
					// Any failure while taking or naming the position undoes the tick. Because the
					// place is assigned last, the stored place stays unchanged.
					fixedLocation.Selected = false;
				}
				finally
				{
					fixedLocation.Enabled = true;
				}
			}
			else
			{
				fixedLocation.Summary = "";
				WeatherForm.FixedLocation = null;
			}
		}

		/// <summary>Fills Street and City from the geocoding service; the place stays unnamed when that fails.</summary>
		static async Task NameByGeocoding( SimplePosition position )
		{
			try
			{
				LocationParser.ParseLocationData( JObject.Parse( await Downloader.RequestLocationDataAsync( position ) ), position );
			}
			catch ( Exception e )
			{
				// The error is logged and swallowed, so SetFixedLocation still stores the unnamed
				// position and keeps the tick.
				Report.Warning( "Geocoding the weather place failed", e );
			}
		}



		void AddVorauswahlFilter()
		{
			var vorschlaegeItem = new SelectableItem( Pflanzenbau.Translate.Buchungsvorschläge, SelectableItem.SelectionStyle.CheckMark );
			// Mirrors Buchungsvorschlaege.IsActive, which each toggle writes straight back.
			vorschlaegeItem.Selected = Buchungsvorschlaege.IsActive;

			vorschlaegeItem.SelectionChanged += delegate ( SelectableItem item )
			{
				Buchungsvorschlaege.IsActive = item.Selected;
			};

			Add( vorschlaegeItem );
		}

		protected void AddGpsSchlagerkennung()
		{
			gpsSchlagerkennung = new SelectableItem( Pflanzenbau.Translate.GpsSchlagerkennung, SelectableItem.SelectionStyle.CheckMark ) { Selected = GpsSchlagerkennung.IsActive };

			// Unticking always deactivates. Ticking activates when
			// GpsSchlagerkennung.CanBeActivated allows it. Otherwise the alert is shown without
			// awaiting it and the tick is undone; other platforms get no alert.
			gpsSchlagerkennung.SelectionChanged += delegate ( SelectableItem a )
			{
				if ( !gpsSchlagerkennung.Selected )
				{
					GpsSchlagerkennung.IsActive = false;
					return;
				}

				if ( GpsSchlagerkennung.CanBeActivated )
				{
					GpsSchlagerkennung.IsActive = true;
					return;
				}

				if ( We.Are.iOS )
				{
					SharedApp.Screen.ShowAlertMessage( BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassIhrePositionVerwendenDarfEinstellungenDatenschutzOrtungsdienste );
				}
				else if ( We.Are.Android )
				{
					SharedApp.Screen.ShowAlertMessage( BrabeTia.Translate.PositionUnbekannt, BrabeTia.Translate.BitteStellenSieSicherDassStandortVerwendetWerdenDarf );
				}

				gpsSchlagerkennung.Selected = false;
			};

			Add( gpsSchlagerkennung );
		}
	}
}
