/*
 * Maintains the fields (Schlag) chosen for a documentation and keeps them in step with a
 * multi-selection chooser built from the current fields. Selection flows both ways. Setting
 * References marks chooser items and adds, removes and sizes entries, while leaving the chooser
 * runs UpdateEntriesFromChooser. Any entry or area change recomputes the summed hectares,
 * refreshes the headline and reports the total to the parent DokumentationsForm.
 */
using System;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using PerpetualEngine;
using System.Collections.Generic;
using System.Linq;
using ManagementBase;

namespace Pflanzenbau
{
	public class FieldSelection : DocumentationResourceSelection<SchlagReference>
	{
		public event Action FieldSelectionChanged;

		double gesamtFlächeHa;

		public double GesamtFlächeHa{ get { return gesamtFlächeHa; } }

		public FieldSelection() : base("")
		{
			UpdateHeadline();
			CreateChooser();
			// Adding or removing entries changes the summed area, so both range events trigger a
			// recount.
			RangeInserted += (int i, int j) => OnFlächeChanged();
			RangeRemoved += (int i, int j) => OnFlächeChanged();
		}

		void CloseFormsAbove()
		{
			Chooser.OfType<Form>().ForEach(f => f.TryClose());
		}

		protected override void UpdateChooser()
		{
			// Forms opened from the chooser are closed first, because the chooser's items are
			// rebuilt below.
			CloseFormsAbove();
			var schlaege = Chooser.OfType<SelectableItem>().ToList();
			Chooser.Clear();
			var newSchlaege = new List<FormItem>();
			foreach (var schlag in DataRetriever.GetCurrentSchläge())
			{
				// Items are matched by identifier, so a field that is still present keeps its
				// existing item and its selection state. Only unmatched fields get a new item.
				var foundChooserItem = schlaege.FirstOrDefault(i => (i.Data as Schlag).EqualsIdentifier(schlag));
				if (foundChooserItem == null)
				{
					newSchlaege.Add(CreateSelectableItem(schlag));
				}
				else
				{
					UpdateSelectableItem(foundChooserItem, schlag);
					newSchlaege.Add(foundChooserItem);
				}
			}
			Chooser.AddAll(newSchlaege);
		}

		public void SetSchlag(Schlag schlag)
		{
			// Replaces the whole selection with this one field and uses its full area as the
			// worked area.
			References = new List<SchlagReference> { new SchlagReference {
				SchlagId = schlag.Id,
					BearbeitungsFlaecheInHa = schlag.Flaeche
				} };
		}

		public IEnumerable<SchlagItem> SchlagItems => this.Where(i => i is SchlagItem).Cast<SchlagItem>();

		public override List<SchlagReference> References {
			get { 
				return (SchlagItems.Select(i => i.SchlagReference).ToList()); 
			}
			set {

				// Marks exactly those chooser items whose field Id appears in the new references.
				Chooser.OfType<SelectableItem>().ForEach(i => i.Selected = (value.Any(sf => sf.SchlagId == (i.Data as Schlag).Id)));

				foreach (var schlagFlaeche in value)
				{
					var correspondingSchlag = DataRetriever.GetSchlag(schlagFlaeche.SchlagId);
					if (correspondingSchlag == null)
					{
						// A reference to a field that no longer exists is skipped and gets no
						// entry.
						continue;
					}
					if (!this.Any(i => (i.Data as Schlag).Id == correspondingSchlag.Id))
					{
						Add(CreateConfiguredEntry(correspondingSchlag));
					}
				}
					
				// ToList copies the items because Remove changes the collection being enumerated.
				foreach (var schlag in SchlagItems.ToList())
				{
					var correspondingSchlagId = (schlag.Data as Schlag).Id;
					if (!value.Any(sr => sr.SchlagId == correspondingSchlagId))
					{
						Remove(schlag);
					}
				}

				foreach (var schlag in SchlagItems)
				{
					// Every remaining entry has a matching reference, because entries without one
					// were removed above. For example, references for field 7 at 2.5 ha and field
					// 9 at 1.0 ha set those areas, giving a total of 3.5 ha.
					schlag.FlächeHa.Value = value.Find(s => s.SchlagId == (schlag.Data as Schlag).Id).BearbeitungsFlaecheInHa;
				}

				OnFlächeChanged();
			}
		}

		public override void UpdateEntriesFromChooser()
		{
			// Compares the chooser's selected fields with the current entries by Id. Entries that
			// are no longer selected are removed, newly selected fields get entries, and the
			// change event fires only if something was added or removed.
			var selectedSchläge = Chooser.FindSelectedItems().Select(i => i.Data as Schlag).ToList();
			var schlaegeToBeRemoved = SchlagItems.Where(item => !selectedSchläge.Any(ss => ss.Id == (item.Data as Schlag).Id)).ToList();
			RemoveAll(schlaegeToBeRemoved);
			var schlaegeToBeAdded = selectedSchläge.Where(s => !SchlagItems.Any(item => (item.Data as Schlag).Id == s.Id)).ToList();
			if (schlaegeToBeAdded.Any())
			{
				AddAll(schlaegeToBeAdded.Select(field => CreateConfiguredEntry(field)));
			}
			if (schlaegeToBeRemoved.Any() || schlaegeToBeAdded.Any())
			{
				FieldSelectionChanged?.Invoke();
			}
		}

		protected override FormItem CreateEntry(object data)
		{
			var item = new SchlagItem(data as Schlag);
			// Each entry reports its own area edits so that the total is recomputed.
			item.FlächeChanged += OnFlächeChanged;
			return item;
		}

		void OnRangeInserted(int i, int j)
		{
			OnFlächeChanged();
		}

		void OnRangeRemoved(int i, int j)
		{
			OnFlächeChanged();
		}

		public void OnFlächeChanged()
		{
			// The total is rebuilt from zero on each call rather than adjusted, so it matches the
			// sum of the current SchlagItem areas.
			this.gesamtFlächeHa = 0;
			foreach (var item in this.Items)
			{
				if (item is SchlagItem s)
				{
					gesamtFlächeHa += s.FlächeHa.Value;
				}
			}
			UpdateHeadline();
			GesamtFlächeChanged();
		}

		private void GesamtFlächeChanged()
		{
			(this.ParentForm as DokumentationsForm).AreaChanged(GesamtFlächeHa);
		}

		void UpdateHeadline()
		{
			// For example, entries of 2.5 ha and 1.0 ha put 3.5, formatted as hectares, in
			// parentheses after the Schläge text.
			this.Name = Translate.Schläge + " (" + DomainValue.FormatHektar(gesamtFlächeHa) + " " + Translate.ha + ")";
		}

		void CreateChooser()
		{
			Chooser = new MultiSelectionItem(BrabeTia.Translate.Schlagauswahl);
			Chooser.Exit += UpdateEntriesFromChooser;
			UpdateChooser();
		}

		protected virtual SelectableItem CreateSelectableItem(Schlag s)
		{
			var item = new SelectableItem(s.NameText(), SelectableItem.SelectionStyle.Default);
			item.Data = s;
			item.Summary = s.SummaryText();

			return item;
		}

		void UpdateSelectableItem(SelectableItem item, Schlag s)
		{
			item.Data = s;
			item.Name = s.NameText();
			item.Summary = s.SummaryText();
		}

		public override bool Update()
		{
			UpdateChooser();

			bool schlagLoeschen = false;
			// Entries whose field is gone from the management data are closed and removed. The
			// return value tells the caller whether any were removed.
			foreach (var item in this.Cast<SchlagItem>().ToList())
			{
				Schlag correspondingSchlag = DataRetriever.ManagementData.Schlaege.FirstOrDefault(s => s.EqualsIdentifier(item.Schlag));

				if (correspondingSchlag != null)
				{
					item.Update(correspondingSchlag);
				}
				else
				{
					item.TryClose();
					Remove(item);
					schlagLoeschen = true;
				}
			}
			return schlagLoeschen;
		}

		public void OnSchlagSortierungChanged(SchlagSortierung.Option option)
		{
			Update();
		}

		public virtual bool ValidateForSending()
		{
			// Sending needs at least one selected field; otherwise an alert is shown and false is
			// returned.
			if (References.Count < 1)
			{
				BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.KeineSchlägeGewählt, Translate.BitteWählenSieMindestensEinenSchlagAus);
				return false;
			}
			return true;
		}

		public virtual void AreaChanged(double newArea)
		{
		}

		/// <summary>
		/// If only one fruit is present on all selected fields, return the corresponding ID. Otherwise, return null.
		/// </summary>
		public string CurrentFruchtId {
			get {
				// Only each field's first current fruit counts, and fields without fruit are
				// ignored. Fruits A, A and none give A, while A and B give null.
				var fruechte = this.OfType<SchlagItem>().Where(s => s.Schlag.AktuelleFruechte.Any()).Select(s => s.Schlag.AktuelleFruechte.First().FruchtId).Distinct().ToArray();
				if (fruechte.Length != 1)
				{
					return null;
				}
				return fruechte[0];
			}
		}

		/// <summary>
		/// If only one unit is present on all selected fields, return the corresponding ID. Otherwise, return the Id for Dezitonnen/ha.
		/// </summary>
		public string CurrentUnitId {
			get {
				// Fields without a harvest unit are ignored, so one unit mixed with unset units
				// still yields that unit.
				var units = this.OfType<SchlagItem>().Where(s => s.Schlag.HarvestUnit != null).Select(s => s.Schlag.HarvestUnit).Distinct().ToArray();
				if (units.Length != 1)
				{
					return "MASS_DT"; // "MASS_DT" is the default unit Dezitonnen/ha
				}
				return units.First();
			}
		}

		public bool HasPermanentCrop => this.OfType<SchlagItem>().Any(s => s.Schlag.HasPermanentCrop);
	}
}
