/*
 * Lets the user pick consumables from the management data's Mittel hierarchy. Each picked
 * consumable becomes a MittelItem whose total amount is computed against GesamtFlächeHa.
 * ShowMittelItem opens a new entry for a chosen chooser item and inserts it only after
 * confirmation; otherwise it deselects the item. Update lets the active plugins adjust the
 * selection, then reconciles entries with current data. ValidateForSending rejects amounts at or
 * above DbMaxValue.
 */
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class MittelSelection : DocumentationResourceSelection<MittelReference>
    {
        double gesamtFlächeHa;
        public double GesamtFlächeHa
        {
            get => gesamtFlächeHa;
            set 
            { 
                // Setting the area also pushes it into every existing entry, so their totals
                // follow the new area.
                gesamtFlächeHa = value;
                SetGesamtFlächeInItems();
            }
        }

        public MittelSelection() : base(Translate.Verbrauchsmittel, false)
        {
            Chooser.Data = DataRetriever.ManagementData.MittelHierarchy;
            Chooser.Name = Translate.Verbrauchsmittel;

            // Runs once at construction so plugin adjustments and the entry reconciliation apply
            // before first display.
            Update();

            // Disables an entry in the chooser once it is selected and enables it again when it is
            // removed, so the chooser itself cannot deselect it.
            PreventDeselection();
        }

        public override bool Update()
        {
            DokumentationsForm.Plugins.GetActive().ForEach(p => p.UpdateMittelSelection(this));

            UpdateSelectedMittel();

            return false;
        }

        private void UpdateSelectedMittel()
        {
            // MittelItems is a fresh list, so removing an entry inside the loop is allowed.
            foreach (MittelItem item in MittelItems)
            {
                Mittel mittel = DataRetriever.GetMittelByPredicate(m => m.EqualsIdentifier(item.Mittel));

                // A consumable found again by identifier only refreshes the entry's name and Id;
                // one no longer found is closed and removed.
                if (mittel != null)
                    item.Update(mittel.Name, mittel.Id);
                else
                {
                    item.TryClose();
                    Remove(item);
                }
            }
        }

        public async void ShowMittelItem(SelectableItem item)
        {
            var entry = CreateEntry(item.Data) as MittelItem;
            item.ParentForm.Open(entry);
            // The entry is configured and appended at the end only if the user confirms the opened
            // form.
            if (await entry.Confirmation)
            {
                ConfigureEntry(entry);
                this.Insert(this.Count, entry);
            }
            else
            {
                // On cancel the chooser item is deselected, so the chooser and the entries stay
                // consistent.
                item.Selected = false;

            }
        }

        public override List<MittelReference> References
        {
            get => MittelItems.Select(i => i.MittelReference).ToList();
            set
            {
                SetSelection(i => value.Any(v => v.MittelId == (i.Data as Pflanzenbau.Data.Mittel).Id));
                foreach (var mittelItem in MittelItems)
                    mittelItem.MittelReference = value.First(m => m.MittelId == mittelItem.Mittel.Id);
            }
        }

        public List<MittelItem> MittelItems { get { return Items.OfType<MittelItem>().ToList(); } }

        protected override FormItem CreateEntry(object data)
        {
            // The object initializer runs after the constructor, so the new entry's total is based
            // on the current GesamtFlächeHa.
            return new MittelItem(data as Mittel) { Menge = { FlächeHa = GesamtFlächeHa } };
        }

        public List<SelectableItem> CreateMittel(List<Mittel> mittel)
        {
            // Wraps each consumable in a selectable item named after it, with the consumable as
            // Data.
            return mittel.Select(m => new SelectableItem(m.Name) { Data = m }).ToList();
        }

        void SetGesamtFlächeInItems()
        {
            MittelItems.ForEach(i => i.Menge.FlächeHa = GesamtFlächeHa);
        }

        void PreventDeselection()
        {
            Chooser.SelectionAdded += s => s.Enabled = false;
            Chooser.SelectionRemoved += s => s.Enabled = true;
        }

        public bool ValidateForSending()
        {
            // The check uses >=, so a total equal to DbMaxValue is already rejected. The alert
            // names only the first offending consumable.
            MittelItem[] mittelMitZuGrosserGesamtmenge = MittelItems.Where(mittel => mittel.Menge.MengeGesamt.Value >= DokumentationsForm.DbMaxValue).ToArray();

            if (mittelMitZuGrosserGesamtmenge != null && mittelMitZuGrosserGesamtmenge.Any())
            {
                BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.ZuVielVerbrauchsmittelAngegeben,
                    string.Format(Translate.BitteReduzierenSieDieGesamtmengeDesVerbrauchsmittelsX, mittelMitZuGrosserGesamtmenge.First().Mittel.Name));

                return false;
            }

            // Per-hectare amounts are checked only after all totals pass, so at most one alert is
            // shown per call.
            MittelItem[] mittelMitZuGrosserMengeProHa = MittelItems.Where(mittel => mittel.Menge.MengeProHektar.Value >= DokumentationsForm.DbMaxValue).ToArray();

            if (mittelMitZuGrosserMengeProHa != null && mittelMitZuGrosserMengeProHa.Any())
            {
                BrabeTia.SharedApp.Screen.ShowAlertMessage(Translate.ZuVielVerbrauchsmittelAngegeben,
                    string.Format(Translate.BitteReduzierenSieDieMengeProHektarDesVerbrauchsmittelsX, mittelMitZuGrosserMengeProHa.First().Mittel.Name));

                return false;
            }

            return true;
        }
    }
}
