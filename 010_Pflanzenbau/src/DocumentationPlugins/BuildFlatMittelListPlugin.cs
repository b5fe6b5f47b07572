/*
 * Builds the Mittel chooser as one flat form per top-level category of the Mittel hierarchy from
 * the management data. UpdateMittelSelection puts the root node's own Mittel straight into the
 * chooser. For each direct subnode, UpdateCategory finds or creates a matching form, gathers every
 * Mittel in that subtree, sorts them and hands them to the shared manipulator. It then puts a
 * category hint at the top of the form. The representation is created once and shared between the
 * manipulator and the sorting, so both use the same representation.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;
using Pflanzenbau.Util;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau.DocumentationPlugins
{
    public class BuildFlatMittelListPlugin : DocumentationPlugin
    {
        MittelSelectionManipulator manipulator;
        MittelSelectionRepresentation mittelRepresentation = new MittelSelectionRepresentation365();

        public BuildFlatMittelListPlugin()
        {
            manipulator = new MittelSelectionManipulator(mittelRepresentation);
        }

        /// <summary>
        /// The loop index is passed on as the insert position, so newly created category forms
        /// appear in the same order as the hierarchy's subnodes.
        /// </summary>
        public override void UpdateMittelSelection(MittelSelection mittelSelection)
        {
            var hierarchieRootNode = DataRetriever.ManagementData.MittelHierarchy;
            manipulator.AddOrUpdateMittel(mittelSelection, mittelSelection.Chooser, hierarchieRootNode.Mittel);

            for (var i = 0; i < hierarchieRootNode.SubNodes.Count; i++)
                UpdateCategory(mittelSelection, hierarchieRootNode.SubNodes[i], i);
        }

        private void UpdateCategory(MittelSelection mittelSelection, MittelNode node, int insertingIndex)
        {
            var nodeForm = UpdateNodeForm(mittelSelection, node, insertingIndex);
            var mittelliste = AllMittelFromNode(node);

            mittelliste = mittelRepresentation.Sort(mittelliste);

            // Any existing hint is taken out before the Mittel are updated, and a fresh one is
            // inserted at position 0 afterwards. Without this, repeated updates would stack hints
            // or leave one among the Mittel.
            nodeForm.Remove(nodeForm.OfType<HtmlItem>().FirstOrDefault());

            manipulator.AddOrUpdateMittel(mittelSelection, nodeForm, mittelliste);

            // Only the fertilizer and plant-protectant categories get a hint. Any other IdTx
            // leaves the form without one.
            if (node.IdTx == "FERTILIZERS")
                nodeForm
                    .Insert(0,
                        new ManagementBase.StyledHtmlItem(Translate.OrganischeMittelHint + "<br>" +
                                                          Translate.MineralischeMittelHint));
            else if (node.IdTx == "PLANT_PROTECTANTS")
                nodeForm.Insert(0,
                    new ManagementBase.StyledHtmlItem(Translate.PflanzenschutzmittelHint));
        }

        private Form UpdateNodeForm(MittelSelection mittelSelection, MittelNode node, int insertingIndex)
        {
            // Forms are matched by the IdTx of the MittelNode stored in their Data, so an existing
            // form is reused across updates.
            var correspondingNodeForm = mittelSelection.Chooser.OfType<Form>().FirstOrDefault(f =>
                (f.Data as MittelNode).IdTx == node.IdTx);

            if (correspondingNodeForm == null)
            {
                correspondingNodeForm = new FilterableForm("")
                {
                    Data = node
                };

                // Active plugins are notified only when a form is first created, not on later
                // updates.
                mittelSelection.Chooser.Insert(insertingIndex, correspondingNodeForm);
                DokumentationsForm.Plugins.GetActive().ForEach(p => p.OnMittelFormCreated(correspondingNodeForm));
            }

            // Name and Data are rewritten on every update, so a reused form picks up a renamed or
            // replaced node.
            correspondingNodeForm.Name = node.Name;
            correspondingNodeForm.Data = node;

            return correspondingNodeForm;
        }

        /// <summary>
        /// Collects the Mittel depth-first, with subnode Mittel ahead of the node's own. For
        /// example, a node holding A whose subnode holds B yields [B, A] before sorting.
        /// </summary>
        private List<Mittel> AllMittelFromNode(MittelNode node)
        {
            List<Mittel> mittelliste = new List<Mittel>();
            foreach (var subnode in node.SubNodes)
                mittelliste.AddRange(AllMittelFromNode(subnode));

            mittelliste.AddRange(node.Mittel);

            return mittelliste;
        }
    }
}
