/*
 * Keeps a form list of selected machine entries in step with the machines that DataRetriever
 * currently returns. A multi-selection chooser lists every known machine, and leaving it raises
 * Exit, which is wired to UpdateEntriesFromChooser. CreateEntry seeds each new MaschineItem from
 * the optional area and duration delegates. FieldSizeChanged and TaskDurationChanged then push
 * later changes into every entry. Update refreshes the chooser first, then refreshes the entries
 * and drops any whose machine no longer exists.
 */
using BrabeTia.InputForm;
using PerpetualEngine.HelpfulExtensions;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class MaschinenSelection : DocumentationResourceSelection<MaschineReference>
    {
        private GroupItem connectedMaschinesGroup = new GroupItem(Translate.AngeschlosseneMaschinen);
        private List<SelectableItem> maschinen = new List<SelectableItem>();

        public List<string> NonDeletableMachineIds { get; set; } = new List<string>();

        /// <summary>
        /// Optional; when null, a new entry keeps whatever field size MaschineItem starts with. The
        /// same holds for InitialEinsatzzeit and the task duration.
        /// </summary>
        public Func<double> InitialFlächeHa;
        public Func<TimeSpan> InitialEinsatzzeit;

        public MaschinenSelection() : base(Translate.Maschinen)
        {
            // The chooser must exist and be filled before any selection or reference is applied.
            CreateChooser();
        }

        public override List<MaschineReference> References
        {
            get => MaschineItems.Select(i => i.MaschineReference).ToList();
            set
            {
                // A chooser entry is selected when its machine Id appears in value; each chooser
                // entry's Data is cast to Maschine.
                SetSelection(i => value.Any(v => v.MaschineId == (i.Data as Pflanzenbau.Data.Maschine).Id));
                // Each MaschineItem gets the reference with the same MaschineId; List.Find yields
                // null when value holds none.
                foreach (var item in MaschineItems.OfType<MaschineItem>())
                    item.MaschineReference = value.Find(s => s.MaschineId == item.Maschine.Id);
            }
        }

        public List<MaschineItem> MaschineItems { get { return Items.Where(i => i is MaschineItem).Cast<MaschineItem>().ToList(); } }

        protected override FormItem CreateEntry(object data)
        {
            var item = new MaschineItem(data as Maschine);

            // The delegates are read at creation time, so a new entry starts with the area and
            // duration current at that moment.
            if (InitialFlächeHa != null)
                item.FieldSize = InitialFlächeHa();
            if (InitialEinsatzzeit != null)
                item.TaskDuration = InitialEinsatzzeit();

            return item;
        }

        protected override void ConfigureEntry(FormItem entry)
        {
            base.ConfigureEntry(entry);
        }

        protected override void UpdateChooser()
        {
            List<Maschine> maschinen = DataRetriever.GetMaschinen();
            // Snapshot of the chooser entries, so entries can be removed while looping; it also
            // serves as the lookup of existing entries below.
            List<SelectableItem> toDelete = Chooser.OfType<SelectableItem>().ToList();
            foreach (SelectableItem item in toDelete)
            {
                if (DataRetriever.GetMaschinen().Find(m => m.EqualsIdentifier(item.Data as Maschine)) == null)
                    Chooser.Remove(item);
            }
            foreach (Maschine maschine in maschinen)
            {
                // Matching is by EqualsIdentifier, not by reference. A known machine therefore
                // keeps its existing chooser entry object and only gets the new name and data,
                // while an unknown one gets a new entry.
                SelectableItem entry = toDelete.FirstOrDefault(m => (m.Data as Maschine).EqualsIdentifier(maschine));
                if (entry == null)
                    Chooser.Add(new SelectableItem(maschine.Name) { Data = maschine });
                else
                {
                    entry.Name = maschine.Name;
                    entry.Data = maschine;
                }
            }
        }

        /// <summary>
        /// Returns true only when at least one entry was removed because its machine no longer
        /// exists.
        /// </summary>
        public override bool Update()
        {
            UpdateChooser();
            bool changed = false;
            // ToList copies the entries so Remove inside the loop does not change the sequence
            // being iterated; Cast requires every entry to be a MaschineItem.
            foreach (var item in this.ToList().Cast<MaschineItem>())
            {
                var asset = DataRetriever.GetMaschinen().FirstOrDefault(m => m.EqualsIdentifier(item.Maschine));
                if (asset != null)
                    item.Update(asset);
                else
                {
                    // The entry is closed before being removed from the list.
                    item.TryClose();
                    Remove(item);
                    changed = true;
                }
            }

            return changed;
        }

        void CreateChooser()
        {
            this.Chooser = new MultiSelectionItem(Translate.Maschinen);
            this.Chooser.Exit += UpdateEntriesFromChooser;
            if (Pflanzenbau.PflanzenbauFeature.MaschineAnlegen)
            {
                // The "add new machine" action is offered only when the MaschineAnlegen feature
                // flag is set.
                AddNewResourceFormActionItem(Chooser, OpenNewMachineForm);
            }
            UpdateChooser();
        }

        void OpenNewMachineForm()
        {
            Chooser.Open(new AddNewMachineForm(this));
        }

        public void FieldSizeChanged(double size)
        {
            // Overwrites the field size on every machine entry, including any value edited in a
            // single entry.
            this.OfType<MaschineItem>().ForEach(i => i.FieldSize = size);
        }

        public void TaskDurationChanged(TimeSpan duration)
        {
            this.OfType<MaschineItem>().ForEach(i => i.TaskDuration = duration);
        }
    }
}
