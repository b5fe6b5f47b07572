/*
 * Shows work status for the fields of one harvest year, filtered by period, crop, variety and
 * product. A field counts as done when it has a fertiliser, plant-protection or sowing record for
 * the chosen product inside the period; the remaining filtered fields are listed separately. Crop
 * and variety changes redraw both lists and push the combined card filter to the product choice. A
 * new card index is applied at once if this form is on screen, otherwise it is kept and applied on
 * the next Show.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using System.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public class WorkstatusForm : Form
	{
		GroupItem filterGroup, schlaegeGroup;

		TimeSelection timeSelection;
		FruchtSelection fruchtSelection;
		SorteSelection sorteSelection;
		ProduktSelection produktSelection;

		/// <summary>
		/// Shown in place of the filters when there are no cards.
		/// </summary>
		LabelItem KeineSchlagkarteiVorhandenItem = new LabelItem(Translate.KeineSchlagkarteiDatenVorhanden);

		CompletedFieldsForm fertigeSchläge = new CompletedFieldsForm();
		UncompletedSchlägeForm uncompletedSchläge = new UncompletedSchlägeForm();

		HeadlineItem spacing = new HeadlineItem("");

		List<string> Früchte;
		List<SchlagkarteiKarte> AktuelleKarten;

		bool demoModus;

		/// <summary>
		/// Holds a card index that arrived while the form was not on screen.
		/// </summary>
		Schlagkartei neueKartei;
		string neuesErnteJahr;
		bool neueKarteiAusstehend;

		public WorkstatusForm(Schlagkartei kartei, string ernteJahr, bool demoModus) : base(Translate.Arbeitsstatus)
		{
			Icon = AppIcon.traktor;
			this.demoModus = demoModus;
			timeSelection = new TimeSelection();
			// With no card index, AktuelleKarten stays null and the product choice is built from
			// null.
			if (kartei != null)
			{
				Früchte = kartei.Früchte;
				AktuelleKarten = kartei.Karten.Where((k) => k.Erntejahr == ernteJahr).ToList();
			}
			
			produktSelection = new ProduktSelection(AktuelleKarten);

			// The period is pushed to the product choice when the picker is hidden, and once here.
			timeSelection.Hide += UpdateTimePeriod;
			UpdateTimePeriod();
			produktSelection.ValueChanged += (obj) => UpdateSchläge();

			fruchtSelection = new FruchtSelection(Früchte);
			sorteSelection = new SorteSelection();
			// The lists are redrawn before the variety list is refilled, and the product filter
			// falls back to the crop filter alone.
			fruchtSelection.ValueChanged += (item) =>
			{
				UpdateSchläge();

				produktSelection.ChangeFruchtFilter(fruchtSelection.KartenFilter);
				sorteSelection.SetFrucht(item != null && item.Data != null ? item.Data as string : null, AktuelleKarten);
			};
			produktSelection.ChangeFruchtFilter(fruchtSelection.KartenFilter);
			sorteSelection.ValueChanged += (item) =>
			{
				UpdateSchläge();
				// The product choice is narrowed to cards passing both crop and variety.
				produktSelection.ChangeFruchtFilter(sorteSelection.GetKartenFilter(fruchtSelection.KartenFilter));
			};

			filterGroup = new GroupItem(Translate.Filter);
			filterGroup.AddAll(new FormItem[] { timeSelection, fruchtSelection, sorteSelection, produktSelection});

			schlaegeGroup = new GroupItem(Translate.Arbeitsstatus);

			Show += OnShow;

			if(AktuelleKarten != null)
				Add(filterGroup);
			else
				Add(KeineSchlagkarteiVorhandenItem);
		}

		void OnShow()
		{
			// Clears the pending values after applying them, so the same index is not applied
			// twice.
			if(neueKarteiAusstehend)
			{
				OnNewKartei(neueKartei, neuesErnteJahr);
				neueKarteiAusstehend = false;
				neueKartei = null;
				neuesErnteJahr = null;
			}
		}
		
		public void SetNewKartei(Schlagkartei kartei, string ernteJahr)
		{
			// Applies the index now only if this form is the current screen.
			if (SharedApp.Screen.Form == this)
				OnNewKartei(kartei, ernteJahr);
			else
			{
				neueKartei = kartei;
				neuesErnteJahr = ernteJahr;
				neueKarteiAusstehend = true;
			}
		}

		void OnNewKartei(Schlagkartei kartei, string ernteJahr)
		{
			if (kartei != null)
			{
				Früchte = kartei.Früchte;
				AktuelleKarten = kartei.Karten.Where((k) => k.Erntejahr == ernteJahr).ToList();
				// The filter group is removed before it is added, so it appears only once.
				Remove(KeineSchlagkarteiVorhandenItem);
				Remove(filterGroup);
				Add(filterGroup);
			}
			else
			{
				// Without an index the form is emptied and left with empty crop and card lists.
				Clear();
				Früchte = new List<string>();
				AktuelleKarten = new List<SchlagkarteiKarte>();
				Add(KeineSchlagkarteiVorhandenItem);
			}

			produktSelection.ChangeKarten(AktuelleKarten);
			fruchtSelection.Früchte = Früchte;
		}

		void UpdateTimePeriod()
		{
			TimePeriod zeitraum = timeSelection.Current;

			// In demo mode a rolling period is pinned to a fixed end date and written back to the
			// picker.
			if(demoModus && zeitraum.IsDynamic)
			{
				zeitraum = new TimePeriod(zeitraum.Duration, new DateTime(2021, 4, 30));
				timeSelection.Current = zeitraum;
			}

			produktSelection.UpdateTimePeriod(zeitraum);
		}

		void UpdateSchläge()
		{
			// The result group is removed and emptied first; if no cards or no product are chosen,
			// it stays removed.
			Remove(schlaegeGroup);
			Remove(spacing);
			schlaegeGroup.Clear();

			if (AktuelleKarten == null || produktSelection.CurrentSelection == null)
				return;

			TimePeriod zeitraum = timeSelection.Current;

			// Hier werden Karten mit Früchten und den ausgewählten Filters zusammen genommen
			var kartenWithFrucht = AktuelleKarten.Where(sorteSelection.GetKartenFilter(fruchtSelection.KartenFilter));

			// Hier sollen die Karten, die gefiltert wurden und Infos haben, zusammen genommen werden
			var filteredKarten = GetFilteredKartenFromZeitraumAndInfos(kartenWithFrucht, zeitraum, produktSelection.CurrentSelection.Name);
			
			fertigeSchläge.Update(filteredKarten, produktSelection);
			// Hier sollen alle gefilterten Karten abzüglich der Karten mit Infos übergeben werden
			var kartenWithoutFruchtAndInfos = kartenWithFrucht.Except(filteredKarten);
			uncompletedSchläge.Update(kartenWithoutFruchtAndInfos);

			schlaegeGroup.Add(fertigeSchläge);
			schlaegeGroup.Add(uncompletedSchläge);

			Add(spacing);
			Add(schlaegeGroup);
		}


		/// <summary>
		/// Fertiliser and plant-protection records match on MittelName and sowing records on
		/// SortenNameEx, each dated inside the period.
		/// </summary>
		public IEnumerable<SchlagkarteiKarte> GetFilteredKartenFromZeitraumAndInfos(
			IEnumerable<SchlagkarteiKarte> karten, TimePeriod zeitraum, string produktName)
		{
			var kartenWithDüngeInfo = karten
				.Where((k) => k.DüngeInfos != null)
				.Where((k) => k.DüngeInfos.Any((i) => zeitraum.Includes(i.Datum) && i.MittelName == produktName));

			var kartenWithPflanzenschutzInfo = karten
				.Where((k) => k.PflanzenschutzInfo != null)
				.Where((k) => k.PflanzenschutzInfo.Any((i) => zeitraum.Includes(i.Datum) && i.MittelName == produktName));

			var kartenWithAussaatInfo = karten
				.Where((k) => k.AussaatInfos != null)
				.Where((k) => k.AussaatInfos.Any((i) => zeitraum.Includes(i.Datum) && i.SortenNameEx == produktName));

			// A card matching in more than one info list appears only once.
			return kartenWithDüngeInfo.Union(kartenWithPflanzenschutzInfo).Union(kartenWithAussaatInfo);
		}
	}
}
