using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BrabeTia;
using ManagementBase;
using Pflanzenbau.Dokumentation;
using ManagementBase.Data;
using PerpetualEngine;

namespace Pflanzenbau
{
	public class PflanzenbauDokumentationsOverview : DokumentationsOverviewForm
	{
		GpsSchlagerkennung gpsSchlagerkennung;

		public PflanzenbauDokumentationsOverview()
		{
			// The GPS detection and the sort-order subscription live only while the overview is
			// shown; Exit disposes and unsubscribes so no handler outlives the screen.
			Enter += () => 
			{
				gpsSchlagerkennung = new GpsSchlagerkennung();
				SharedPflanzenbauApp.SchlagSortierung.ValueChanged += OnSchlagsortierungChanged;
			};

            Exit += () => 
			{
				gpsSchlagerkennung.Dispose();
				gpsSchlagerkennung = null;
				SharedPflanzenbauApp.SchlagSortierung.ValueChanged -= OnSchlagsortierungChanged;
			};
        }
		
		private void OnSchlagsortierungChanged(SchlagSortierung.Option option)
		{
			// Copies the groups first so updating their actions cannot disturb the enumeration.
			foreach (var item in this.OfType<UnsentGroup>().ToList())
			{
				item.UpdateActionItems();
			}
		}

		public override  BrabeTia.InputForm.Form CreateDokumentationAuswahlForm(string schlagId)
		{
			if (DataRetriever.ManagementData == null)
				return new BrabeTia.InputForm.Form(Translate.WarteAufStammdaten);
			//Wenn es keine Betriebe im Backend gibt, werden zuerst Betriebe zur Auswahl gestellt,
			//in Endbenutzer - Szenarien muss die Self Hosting Instanz aber auch einen Betrieb anlegen können,
			//ansonsten kann man das Backend gleich nicht benutzen
			if (DataRetriever.GetFirms().IsEmpty())
			{
				// Without firms and without permission to create one, no documentation could be
				// assigned to a firm, so this fails loudly.
				if (!PflanzenbauFeature.BetriebAnlegen) throw new NotImplementedException("We expect that a backend which does not provide farms in coding data can at least create them.");
				return new AddNewBetriebForm(null)
				{
					//Nach dem Auswählen/Erstellen des Betriebs das Dokumentations-Formular direkt starten
					OnSend = () => Open(CreateDokumentationAuswahlForm(schlagId))
				};
			}
			return new ChooseTätigkeitForm(schlagId);
		}

		protected override PlanbuchungsGroup CreatePlanbuchungsGroup()
		{
			var group = new PflanzenbauPlanbuchungsGroup();
			group.Init();
			// The group follows the overview's Enter and Exit so it starts and stops together with
			// the screen.
			Enter += group.Enter;
			Exit += group.Exit;
			return group;
		}
	}
}
