/*
 * Runs the fill assistant for the booking open in a DokumentationsForm. It picks carrier products,
 * meaning those measured in volume units, and computes per-fill amounts from the selected area,
 * the tank size and the residual in the tank. Per-field progress is tracked in a FillAssistState
 * that lives on the open booking and is saved with the draft. OpenElledor shows field selection,
 * or the finish form if a field is in progress. Befüllen opens the fill form, and FertigStellen
 * marks the selected fields as in progress. AusbringenFertigstellen, or RestFlächenAngeben
 * followed by TeilflächeFertigstellen, closes them out. Forms are created on first use and reused;
 * the tank size is persisted under "menge".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using Data = Pflanzenbau.Data;
using PerpetualEngine;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
	public class ElledorController
	{
		public static readonly double EPSILON = 0.001;

		/// <summary>
		/// Litres of carrier for the current fill; 0 means derive it from the selected area on the
		/// next recalculation.
		/// </summary>
		public double Fassfüllung;

		private SimpleStorage store;
		private double fassGrösse;
		private double restMenge;
		private double anmischFläche;

		private DokumentationsForm dokumentationsForm;
		private GarrerixSchlägeForm schlägeForm;
		private AssistFüllenForm füllenForm;
		private ElledorFinishForm finishForm;
		private TeilflächeForm teilflächeForm;

        private FillAssistState fillAssistState;

		public List<Data.SchlagReference> SchlagReferences { get; private set; }
		public List<Data.MittelReference> MittelReferences { get; set; } 
		public List<Data.MittelReference> TrägerMittel { get; private set; }

		public double TrägerMengeProHa { get; private set; }

		public double FassGrösse
		{
			get { return fassGrösse; }
			set
			{
				// A real change is persisted and immediately updates the per-product amounts and
				// the number of fills.
				if (Math.Abs(fassGrösse - value) > EPSILON)
				{
					fassGrösse = value;
					store.Put("menge", value);
					BerechneMittelMenge();
				}
			}
		}

		public double RestMenge
		{
			get { return restMenge; }
			set
			{
				if (Math.Abs(restMenge - value) > EPSILON)
				{
					restMenge = value;
					BerechneFüllenMengen();
				}
			}
		}

		public double AnmischFläche
		{
			get { return anmischFläche; }
			set
			{
				if (Math.Abs(anmischFläche - value) > EPSILON)
				{
					anmischFläche = Round(value, 3);
					// Carrier needed for this area (the whole tank), floored at 0 below.
					Fassfüllung = anmischFläche * TrägerMengeProHa;
					if (Fassfüllung < 0) Fassfüllung = 0;
					BerechneFüllenMengen();
				}
			}
		}

		/// <summary>
		/// Created on first access and cached, so every caller shares one field-selection form.
		/// </summary>
		GarrerixSchlägeForm SchlägeForm
		{
			get
			{
				if (schlägeForm == null)
					schlägeForm = new GarrerixSchlägeForm(this);
				return schlägeForm;
			}
		}

		public ElledorController(DokumentationsForm form)
		{
			dokumentationsForm = form;

			store = SimpleStorage.EditGroup("FillAssist");
			InitFassgröße();

			// Reusing the state stored on the booking keeps field progress across openings of the
			// assistant.
			fillAssistState = dokumentationsForm.OffenePflanzenbauBuchung.FillAssistState;
			if (fillAssistState == null)
			{
				fillAssistState = new FillAssistState();
				dokumentationsForm.OffenePflanzenbauBuchung.FillAssistState = fillAssistState;
			}

			SchlagReferences = dokumentationsForm.Schläge.References;

			MittelReferences = dokumentationsForm.Verbrauchsmittel.References;

			IEnumerable<string> flüssigEinheitenIds =
				 (from e in DataRetriever.GetEinheiten() where e.Art == Data.EinheitenArt.volumen select e.Id);

			// Carriers are chosen from products in volume units. Each must exceed a tenth of their
			// summed per-hectare amount, and at most the two largest are kept. E.g. 300, 20 and 5
			// L/ha sum to 325; only 300 passes, since 20×10 = 200 does not exceed 325.
			IEnumerable<Data.MittelReference> trägerMref = from mref in MittelReferences where flüssigEinheitenIds.Contains(mref.EinheitId) select mref;
			var mengeHa = trägerMref.Sum(mref => mref.MengeProHa);

			TrägerMittel = (from mref in trägerMref where mref.MengeProHa*10 > mengeHa orderby mref.MengeProHa descending select mref).Take(2).ToList();
			TrägerMengeProHa = TrägerMittel.Sum(mref => mref.MengeProHa);
		}

		void InitFassgröße()
		{
			fassGrösse = store.Get<double>("menge");
			// A value of 0 read from the store falls back to a 1000-litre tank.
			if (fassGrösse == 0)
				fassGrösse = 1000;
		}

		public void OpenElledor()
		{
			// Without a carrier no fill can be computed, so the assistant does not open.
			if (TrägerMengeProHa == 0)
			{
				SharedApp.Screen.ShowAlertMessage(Translate.Fehler, Translate.KeinTrägermittelGefunden);
				return;
			}

			// If any field is already in progress, the finish form is opened instead of field
			// selection.
			if (InArbeit)
				Open(ref finishForm, () => new ElledorFinishForm(this));
			else
			{
				Open(ref schlägeForm, () => SchlägeForm);
				SchlägeForm.UpdateSchlagStatus();
			}
			SharedApp.Analytics.TrackEvent("assistance", "opened");
		}

		/// <summary>
		/// Rounds to d significant digits: for 1234.5 with d = 3, (int)Log10 is 3, factor is 10^-1,
		/// and the result is 1230. Zero returns early because its logarithm is undefined.
		/// </summary>
		public static double Round(double v, int d = 3)
		{
			if (v == 0) return v;

			double factor = Math.Pow(10, d - (int)Math.Log10(Math.Abs(v)) - 1);
			return Math.Round(v * factor) / factor;
		}

		/// <summary>
		/// Litres of an amount given in the unit einheitId (volume units by their factor to litres); 0 for other units.
		/// </summary>
		public static double ConvertToLiter(double menge, string einheitId)
		{
			var einheit = DataRetriever.GetEinheiten().FirstOrDefault(e => e.Id == einheitId);
			return einheit?.Art == Data.EinheitenArt.volumen ? menge * einheit.Faktor : 0;
		}

		public FillAssistState.FeldStatus GetFeldStatus(Data.SchlagReference sref)
		{
			FillAssistState.FeldStatus status = fillAssistState.Felder.FirstOrDefault(f => f.schlagId == sref.SchlagId);
			if (status == null)
			{
				// A field seen for the first time starts with its whole worked area remaining and
				// is added to the state.
				status = new FillAssistState.FeldStatus { schlagId = sref.SchlagId, Restfläche = sref.BearbeitungsFlaecheInHa };
				fillAssistState.Felder.Add(status);
			}
			return status;
		}

		private bool InArbeit
		{
			// Going through GetFeldStatus also creates missing field entries as a side effect.
			get { return SchlagReferences != null && SchlagReferences.Any(sref => GetFeldStatus(sref).InArbeit); }
		}

		public void BerechneMittelMenge()
		{
			// Uses the remaining area of the selected fields, not their full area.
			var fläche = SchlägeForm.SchlagItems.Where(i => i.Selected).Sum(i => GetFeldStatus(i.Data as Data.SchlagReference).Restfläche);

			double sum = 0;

			foreach (var item in SchlägeForm.MittelItems)
			{
				var mref = item.Data as Data.MittelReference;
				Data.Mittel m = DataRetriever.GetMittel(mref.MittelId);
				item.Summary = (Round(mref.MengeProHa * fläche, 3) + " " + m.Einheit.Name);
				sum += mref.MengeProHa;
			}

			SchlägeForm.UpdateAnmischFläche(fläche);

			int füllungen = 0;
			// Fills needed is the carrier volume over the tank size, rounded up, e.g. 12 ha × 300
			// L/ha = 3600 L in a 1000 L tank gives 4. A tank size of 0 yields 0.
			if (FassGrösse > 0)
				füllungen = (int)Math.Ceiling(fläche*TrägerMengeProHa / FassGrösse);

			SchlägeForm.UpdateFüllungenBenötigt(füllungen);
		}

		void BerechneFüllenMengen()
		{
			// Only recalculates while the fill form exists; the division below also needs a
			// positive carrier rate.
			if (füllenForm == null)
				return;

			if (TrägerMengeProHa <= 0)
				return;

			var fläche = SchlägeForm.GetSelectedArea();

			if (Fassfüllung == 0)
				Fassfüllung = fläche * TrägerMengeProHa;

			// The fill is capped at the tank size, e.g. 5 ha × 300 L/ha = 1500 L becomes 1000 L,
			// covering 3.33 ha.
			if (Fassfüllung > FassGrösse)
			{
				Fassfüllung = FassGrösse;
				fläche = Fassfüllung / TrägerMengeProHa;
			}

			// Goes through the form's setter, which writes without notifying, so this does not
			// re-enter AnmischFläche.
			füllenForm.AnmischFläche = Round(Fassfüllung / TrägerMengeProHa, 3);

			// Only the difference to the residual must be added, e.g. 1000 L target minus 200 L
			// residual gives 800 L; never negative.
			var füllmenge = Fassfüllung - füllenForm.RestMenge;
			if (füllmenge < 0) füllmenge = 0;

			foreach (var item in füllenForm.TrägermittelItems)
			{
				var param = item.Data as MittelParam;
				// Each carrier gets its per-hectare share, e.g. 800 L split over carriers of 200
				// and 100 L/ha gives 533.3 and 266.7.
				param.Menge = füllmenge * param.Mref.MengeProHa / TrägerMengeProHa;
				item.Summary = Round(param.Menge, 3) + " " + param.Mittel.Einheit.Name;
			}

			foreach (var item in füllenForm.MittelItems)
			{
				var mref = item.Data as Data.MittelReference;
				Data.Einheit einheit = DataRetriever.GetEinheiten().Find(e => mref.EinheitId == e.Id);
				// Other products scale by the hectares the added volume covers, here 800 / 300 =
				// 2.67 ha times their per-hectare amount.
				item.Summary = Round(füllmenge*mref.MengeProHa/TrägerMengeProHa, 3) + " " + einheit.Name;
			}

			füllenForm.BerechneFüllstand();
		}

		void OpenSchlägeForm()
		{
			dokumentationsForm.Open(SchlägeForm);
		}

		void Open<T>(ref T form, Func<T> create)
			where T : ElledorForm
		{
			// The form is created once and reused on later calls.
			if (form == null)
				form = create();

			SharedApp.Screen.Form.Open(form);
		}

		void OpenAsFirstElledorForm<T>(ref T form, Func<T> create)
			where T : ElledorForm
		{
			if (form == null)
				form = create();

			dokumentationsForm.Open(form);
		}

		public void Befüllen()
		{
			Open(ref füllenForm, () => new AssistFüllenForm(this));
			// Each new fill starts with nothing ticked and a fill derived afresh from the area.
			füllenForm.TrägermittelItems.ForEach(i => i.Selected = false);
			füllenForm.MittelItems.ForEach(i => i.Selected = false);

			Fassfüllung = 0;
			BerechneFüllenMengen();
		}

		public void FertigStellen()
		{
			OpenAsFirstElledorForm(ref finishForm, () => new ElledorFinishForm(this));
            // The fill is stored so RestFlächenAngeben can later convert it back into hectares.
            fillAssistState.Fassfüllung = Fassfüllung;

			SharedApp.Analytics.TrackEvent("assistance", "assistance_iteration");

			foreach (var item in SchlägeForm.SchlagItems)
			{
				if (item.Selected)
					GetFeldStatus(item.Data as Data.SchlagReference).InArbeit = true;
			}

			SaveDraft();
		    SchlägeForm.UpdateSchlagStatus();
		}

		public void AusbringenFertigstellen()
		{
			OpenSchlägeForm();

			foreach (var sref in SchlagReferences)
			{
				var status = GetFeldStatus(sref);
				if (status.InArbeit)
				{
					// Finishing the application treats every in-progress field as fully treated.
					status.InArbeit = false;
					status.Restfläche = 0;
				}
			}

			SaveDraft();
			TrackAnalyticsIfFinished();
			SchlägeForm.UpdateSchlagStatus();
		}

		public void RestFlächenAngeben()
		{
			teilflächeForm = null; // built anew each round from the fields now in progress
			Open(ref teilflächeForm, () => new TeilflächeForm(this));

			// Only with exactly one field in progress is a value prefilled: area done before plus
			// area this fill covers. E.g. a 10 ha field with 6 ha remaining and 900 L at 300 L/ha
			// gives 4 + 3 = 7 ha.
			if (SchlagReferences.Count(sref => GetFeldStatus(sref).InArbeit) == 1)
			{
				foreach (var sref in SchlagReferences)
				{
					var status = GetFeldStatus(sref);
					if (status.InArbeit)
					{
						teilflächeForm.SetRestMenge(sref.BearbeitungsFlaecheInHa - status.Restfläche + fillAssistState.Fassfüllung / TrägerMengeProHa);
					}
				}
			}
		}

		public void TeilflächeFertigstellen()
		{
			foreach (var item in teilflächeForm.FinishedItems)
			{
				var status = item.Data as FillAssistState.FeldStatus;
				var sref = SchlagReferences.First(r => r.SchlagId == status.schlagId);

				if (status.InArbeit)
				{
					// The entered value is the field's total treated area; a remainder under 1 ha
					// counts as done.
					status.Restfläche = sref.BearbeitungsFlaecheInHa - item.Value;
					if (status.Restfläche < 1) status.Restfläche = 0;
					status.InArbeit = false;
				}
			}

			SaveDraft();
			OpenSchlägeForm();
			TrackAnalyticsIfFinished();
			SchlägeForm.UpdateSchlagStatus();
		}

	    void SaveDraft()
	    {
            dokumentationsForm.SaveDraft();
	    }

		public void TrackAnalyticsIfFinished()
		{
			foreach (var item in SchlägeForm.SchlagItems)
			{
				var status = GetFeldStatus(item.Data as Data.SchlagReference);
				// The finished event is sent only when no listed field has area remaining.
				if (status.Restfläche > 0)
					return;
			}
			SharedApp.Analytics.TrackEvent("assistance", "assistance_finished");
		}
	}
}
