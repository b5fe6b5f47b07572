/*
 * Shows the stored Schlaggruppen as a section at the top of the field chooser, followed by a
 * spacer. Picking a group adds its fields to the selection. The plugin stands back whenever
 * FilterFieldsWithSameFruitForHarvestDocumentation accepts the same form, and IsActiveFor then
 * also removes the section. OnChooserUpdateRequired builds or refreshes the section, and
 * SchlagGruppeSelected merges a group into the references.
 */
using System.Linq;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau.DocumentationPlugins
{
    public class SchlaggruppenPlugin : DocumentationPlugin
    {
        bool isActiveFor(DokumentationsForm dokuForm)
        {
            if (IsActive == false)
            {
                return false;
            }

            // The conflicting plugin is looked up in the shared plugin list. It only blocks this
            // one when it also accepts this particular form.
            var conflicting = DokumentationsForm.Plugins.GetActive().FirstOrDefault(p => p is FilterFieldsWithSameFruitForHarvestDocumentation);
            if (conflicting != null && conflicting.IsActiveFor(dokuForm))
            {
                return false;
            }

            return true;
        }

        public override bool IsActiveFor(DokumentationsForm dokuForm)
        {
            var isActive = isActiveFor(dokuForm);
            if (!isActive)
            {
                // Checking the active state has a side effect: when inactive, the group section is
                // removed from a chooser that already shows it.
                RemoveSchlaggruppenFromChooser(dokuForm?.Schläge?.Chooser);
            }

            return isActive;
        }

        void RemoveSchlaggruppenFromChooser(Form chooser)
        {
            if (chooser == null)
            {
                return;
            }

            var schlagGruppenForm = GetSchlagGruppenForm(chooser);
            if (schlagGruppenForm != null)
            {
                chooser.Remove(schlagGruppenForm);
                // This relies on the layout that OnChooserUpdateRequired inserts, with the section
                // at index 0 and the spacer at index 1. After the section is removed, the spacer
                // has moved to index 0.
                chooser.RemoveAt(0); // die spacer item
            }
        }

        Form GetSchlagGruppenForm(Form chooser)
        {
            return chooser.FirstOrDefault(i => i.Name == Translate.Schlaggruppen) as Form;
        }

        public override void OnChooserUpdateRequired(SchlagSelection schlagSelection)
        {
            var chooser = schlagSelection.Chooser;
            var schlagGruppenForm = GetSchlagGruppenForm(chooser);
            if (schlagGruppenForm == null)
            {
                schlagGruppenForm = new Form(Translate.Schlaggruppen);
            }

            // An existing section is refilled in place. The section and spacer are inserted only
            // when none was found, so repeated updates never stack duplicates.
            UpdateSchlagGruppenForm(schlagSelection, schlagGruppenForm);
            if (GetSchlagGruppenForm(chooser) == null)
            {
                chooser.Insert(0, schlagGruppenForm);
                chooser.Insert(1, new SpaceItem(5));
            }
        }

        void UpdateSchlagGruppenForm(SchlagSelection schlagSelection, Form form)
        {
            form.Clear();
            form.AddAll(DataRetriever.GetSchlagGruppen()
                                     .Select(g =>
                                     {
                                         var item = new SelectableItem(g.Name, 
                                                              SelectableItem.SelectionStyle.multiply);
                                         item.Data = g;
                                         item.LongSummary = true; 
                                         // The area sums distinct field ids and counts unknown ids
                                         // as 0. For example, ids a, a, b with a at 2.5 ha and b
                                         // unknown give 2.5 ha.
                                         item.Summary = $"{Translate.Fläche}: {DomainValue.FormatHektar(g.SchlagIds.Distinct().Select(i => DataRetriever.GetSchlag(i)).Sum(s => s == null ? 0 : s.Flaeche))} {Translate.ha}";
                                         return item as FormItem;
                                     }));

            foreach (var schlagGruppeSelectableItem in form.OfType<SelectableItem>())
            {
                schlagGruppeSelectableItem.SelectionChanged += (a) =>
                {
                    SchlagGruppeSelected(schlagSelection, schlagGruppeSelectableItem);
                };
            }
        }

        void SchlagGruppeSelected(SchlagSelection schlagSelection, SelectableItem item)
        {
            // Deselection is ignored. This also covers the reset to false below, if that reset
            // raises the event again.
            if (item.Selected == false)
            {
                return;
            }

            item.ParentForm.ParentForm.Close();
            var schlagGruppe = item.Data as SchlagGruppe;
            var schlaegeCopy = schlagSelection.References;

            foreach (var schlagId in schlagGruppe.SchlagIds)
            {
                // Fields that are already referenced are skipped and unknown ids are dropped. Each
                // new reference takes the field's whole area as its worked area.
                if (schlaegeCopy.Any(i => i.SchlagId == schlagId) == false)
                {
                    var schlag = DataRetriever.GetSchlag(schlagId);
                    if (schlag != null)
                    {
                        schlaegeCopy.Add(new SchlagReference { SchlagId = schlag.Id, BearbeitungsFlaecheInHa = schlag.Flaeche });
                    }
                }
            }

            // and now update the selection!
            item.Selected = false;
            schlagSelection.References = schlaegeCopy;
        }
    }
}
