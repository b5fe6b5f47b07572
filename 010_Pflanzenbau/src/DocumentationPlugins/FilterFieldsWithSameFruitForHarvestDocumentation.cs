/*
 * Limits the fields that can be picked in a harvest documentation to those whose current fruit
 * matches the fruit of the selected field. The field-change and selection events first pass the
 * IsActiveFor gate and then recompute the enabled state of every chooser item.
 * OnChooserUpdateRequired recomputes it without that gate.
 */
using System.Linq;
using BrabeTia.InputForm;
using Pflanzenbau.Data;

namespace Pflanzenbau.DocumentationPlugins
{
    public class FilterFieldsWithSameFruitForHarvestDocumentation : DocumentationPlugin
    {
        public override bool IsActiveFor(DokumentationsForm dokuForm)
        {
            if (IsActive == false)
            {
                return false;
            }

            if (DataRetriever.ManagementData == null)
            {
                return false;
            }

            if (dokuForm == null)
            {
                return false;
            }

            // A form counts as harvest documentation here only if it carries a HarvestType or an
            // Erntegut section.
            if (dokuForm.HarvestType == null && dokuForm.Erntegut == null)
            {
                return false;
            }

            return true;
        }

        public override void OnFieldsChanged(DokumentationsForm dokumentationsForm, double size)
        {
            if (IsActiveFor(dokumentationsForm) == false)
            {
                return;
            }

            SetEnableState(dokumentationsForm.Schläge);
        }

        public override void OnFieldSelectionChanged(DokumentationsForm dokumentationsForm, SelectableItem item)
        {
            if (IsActiveFor(dokumentationsForm) == false)
            {
                return;
            }

            SetEnableState(dokumentationsForm.Schläge);
        }

        public override void OnChooserUpdateRequired(SchlagSelection schlagSelection)
        {
            SetEnableState(schlagSelection);
        }

        void SetEnableState(SchlagSelection schlagSelection)
        {
            var items = schlagSelection.Chooser.OfType<SelectableItem>().ToList();

            // The reference fruit comes from the first selected item. It is null when nothing is
            // selected or when that item's field has no current fruit.
            var fruchtIdFromSelectedSchlagItem = items.Where(i => i.Selected)
                                                      .Select(s => GetFruitIDFromSchlag(s.Data as Schlag))
                                                      .FirstOrDefault();

            // Example: if the selected field grows fruit X, fields growing X stay enabled and a
            // field growing Y is disabled. A field with no fruit is disabled in every case.
            foreach (var item in items)
            {
                var schlag = item.Data as Schlag;
                var currentFruitID = GetFruitIDFromSchlag(schlag);
                if (string.IsNullOrEmpty(currentFruitID))
                {
                    item.Enabled = false;
                    continue;
                }

                if (string.IsNullOrEmpty(fruchtIdFromSelectedSchlagItem))
                {
                    // ok in diesem fall wurde noch kein schlag selektiert, alle sind möglich
                    item.Enabled = true;
                    continue;
                }

                item.Enabled = fruchtIdFromSelectedSchlagItem == currentFruitID;

            }
        }

        string GetFruitIDFromSchlag(Schlag schlag)
        {
            if (schlag.AktuelleFruechte == null || schlag.AktuelleFruechte.Count == 0)
            {
                return null;
            }

            // Only the first entry of AktuelleFruechte counts as the field's fruit.
            return schlag.AktuelleFruechte.FirstOrDefault().FruchtId;
        }
    }
}
