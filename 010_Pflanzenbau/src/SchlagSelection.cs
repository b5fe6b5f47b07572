/*
 * Manages the field selection of a documentation form. A multi-selection chooser lists the current
 * fields; on leaving it, ticked fields become SchlagItem entries, and References converts between
 * entries and SchlagReference values. Any change to the entries recomputes the total area in
 * hectares, refreshes the headline and notifies GesamtFlächeChanged and the active documentation
 * plugins. Update rebuilds the chooser from current data and drops entries whose field no longer
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using PerpetualEngine;
using PerpetualEngine.Storage;
using Pflanzenbau.Data;
using Pflanzenbau.DocumentationPlugins;

namespace Pflanzenbau
{
	public class SchlagSelection : DocumentationResourceSelection<SchlagReference>
	{
		private double gesamtFlächeHa;

	    public double GesamtFlächeHa => gesamtFlächeHa;

	    public event Action GesamtFlächeChanged;
		
		public SchlagSelection() : base("")
		{
			// Both events start with an empty handler, so they can be raised without a null check.
			GesamtFlächeChanged = () => {};
			OnCurrentFruchtIdChanged = () => {};
			UpdateHeadline ();
			CreateChooser ();
			// Adding or removing entries in any way keeps the total area and headline current.
			RangeInserted += (i,j) => OnFlächeChanged ();
			RangeRemoved += (i,j) => OnFlächeChanged ();
			// Each time the chooser is entered, the plugins active for the parent form get a
			// chance to adjust it.
			Chooser.Enter += RequestChooserUpdate;
		}

		private void RequestChooserUpdate()
		{
			DokumentationsForm.Plugins.GetActiveFor(ParentForm as DokumentationsForm).ForEach(p =>  p.OnChooserUpdateRequired(this));
		}

		private void CloseFormsAbove()
		{
			Chooser.OfType<Form>().ForEach(f => f.TryClose());
		}

		protected override void UpdateChooser()
		{
			CloseFormsAbove();
			// Existing chooser items are kept before clearing, so fields already listed keep their
			// item and its selection state.
			var selectableItems = Chooser.OfType<SelectableItem>().ToList();
			Chooser.Clear();
			var newItems = new List<FormItem>();
			foreach (var schlag in DataRetriever.GetCurrentSchläge())
			{
				// Matched by EqualsIdentifier, so a field with changed data reuses its old item
				// and only its texts are refreshed.
				var correspondingItem = selectableItems.FirstOrDefault(i => (i.Data as Schlag).EqualsIdentifier(schlag));
				if (correspondingItem == null)
				{
				    newItems.Add(CreateSelectableItem(schlag));
					continue;
				}
			    UpdateSelectableItem(correspondingItem, schlag);
			    newItems.Add(correspondingItem);
			}
			Chooser.AddAll (newItems);
			RequestChooserUpdate ();
		}

		public void SetSchlag(Schlag schlag)
		{
			// Replaces the whole selection with this one field, using its full area as the worked
			// area.
			References = new List<SchlagReference> { new SchlagReference { SchlagId = schlag.Id, BearbeitungsFlaecheInHa = schlag.Flaeche } };
		}

		public IEnumerable<SchlagItem> SchlagItems => Items.Where(i => i is SchlagItem).Cast<SchlagItem>();

        public override List<SchlagReference> References
        {
            // Builds a new list on each read, so changes to the result do not reach the entries
            // unless it is assigned back.
            get { return SchlagItems.Select(i => i.SchlagReference).ToList(); }
            set
            {
                // First syncs the chooser ticks, then adds missing entries, removes surplus ones
                // and finally copies each worked area.
                Chooser.OfType<SelectableItem>().ForEach(i => i.Selected = value.Any(sf => sf.SchlagId == ((i.Data as Schlag).Id)));
				foreach (var correspondingSchlag in value.Select(i => DataRetriever.GetSchlag(i.SchlagId)))
				{
					// References to unknown fields and fields already present are skipped, so
					// duplicates create only one entry.
					if (correspondingSchlag == null || this.Any(i => (i.Data as Schlag).Id == correspondingSchlag.Id))
						continue;
					Add (CreateConfiguredEntry (correspondingSchlag));
				}
                foreach (var schlag in SchlagItems.ToList().Where(i => !value.Any(sr => sr.SchlagId == (i.Data as Schlag).Id)))
					Remove (schlag);
				foreach (var schlag in SchlagItems)
					schlag.FlächeHa.Value = value.Find(s => s.SchlagId == (schlag.Data as Schlag).Id).BearbeitungsFlaecheInHa;
				OnFlächeChanged();
            }
        }

	    public override void UpdateEntriesFromChooser()
		{
			// Entries mirror the chooser ticks: unticked fields are removed first, then ticked
			// fields without an entry are added.
			var correspondingSchläge = Chooser.FindSelectedItems ().Select(i => i.Data).OfType<Schlag>().ToList ();
			foreach (var item in SchlagItems.ToList())
			{
				 if (!correspondingSchläge.Any(ss => ss.Id == (item.Data as Schlag).Id))
					 Remove(item);
			}
			foreach (var schlag in correspondingSchläge)
			{
				if (!SchlagItems.Any(i => (i.Data as Schlag).Id == schlag.Id))
					Add(CreateConfiguredEntry (schlag));
			}
		}

	    public List<Schlag> SelectedSchläge => SchlagItems.Select(i => i.Schlag).ToList();

	    protected override FormItem CreateEntry(object data)
		{
			var item = new SchlagItem (data as Schlag);
			// Editing an entry's area updates the total the same way as adding or removing it.
			item.FlächeChanged += OnFlächeChanged;
			return item;
		}

		public void OnFlächeChanged()
		{
			// Sums over the entries only; for example, entries of 2.5 and 1.25 ha give 3.75 ha in
			// the headline and in the plugin call.
			gesamtFlächeHa = 0;
			foreach (var item in Items)
			{
				var schlagItem = item as SchlagItem;
				if (schlagItem != null)
					gesamtFlächeHa += schlagItem.FlächeHa.Value;
			}
			UpdateHeadline ();
			GesamtFlächeChanged();
			DokumentationsForm.Plugins.GetActive().ForEach(p => p.OnFieldsChanged(ParentForm as DokumentationsForm, gesamtFlächeHa));
		}

		private void UpdateHeadline()
		{
			Name = Translate.Schläge + " (" + DomainValue.FormatHektar(gesamtFlächeHa) + " " + Translate.ha + ")";
		}

		private void CreateChooser()
		{
			Chooser = new MultiSelectionItem (Translate.Schlagauswahl);
			if (PflanzenbauFeature.SchlagAnlegen)
				AddNewResourceFormActionItem(Chooser, OpenAddNewSchlagForm);
			Chooser.Exit += UpdateEntriesFromChooser;
			UpdateChooser ();
		}

		private SelectableItem CreateSelectableItem(Schlag s)
		{
			var item = new SelectableItem (s.NameText (), SelectableItem.SelectionStyle.ShowCheckMark) {
				Data = s,
				Summary = s.SummaryText ()
			};
			item.SelectionChanged += (a) => DokumentationsForm.Plugins.GetActive().ForEach(p => p.OnFieldSelectionChanged(ParentForm as DokumentationsForm, item));
			return item;
		}

		private void UpdateSelectableItem(SelectableItem item, Schlag s)
		{
			item.Data = s;
			item.Name = s.NameText();
			item.Summary = s.SummaryText ();
		}

		private void OpenAddNewSchlagForm()
		{
			Chooser.Open (new AddNewSchlagForm (this));
		}

		public override bool Update()
		{
			UpdateChooser ();
			var itemRemoved = false;
			// Unlike UpdateChooser, this checks existence against all fields in the management
			// data, not just the current ones.
			foreach (SchlagItem item in this.Cast<SchlagItem>().ToList()) {
				var correspondingSchlag = DataRetriever.ManagementData.Schlaege.FirstOrDefault(s => s.EqualsIdentifier(item.Schlag));
				if (correspondingSchlag != null) {
					item.Update(correspondingSchlag);
					continue;
				}
				// The entry's form is closed before the entry is removed; the return value tells
				// the caller whether anything was dropped.
				item.TryClose();
				Remove(item);
				itemRemoved = true;
			}
			return itemRemoved;
		}

		public void OnSchlagSortierungChanged(SchlagSortierung.Option option)
		{
			Update();
		}

		public bool ValidateForSending ()
		{
			// An empty selection is rejected with an alert, since sending needs at least one
			// field.
			if (References.Count < 1) {
				SharedApp.Screen.ShowAlertMessage (Translate.KeineSchlägeGewählt, Translate.BitteWählenSieMindestensEinenSchlagAus);
				return false;
			}
			return true;
		}

		public event Action OnCurrentFruchtIdChanged;
		
		/// <summary>
		/// Taken from the first entry's first current crop; null when there are no entries or the
		/// field has no current crops.
		/// </summary>
		public string CurrentFruchtId => (this.OfType<SchlagItem>().FirstOrDefault()?.Schlag.AktuelleFruechte)?.FirstOrDefault()?.FruchtId;
	}
}
