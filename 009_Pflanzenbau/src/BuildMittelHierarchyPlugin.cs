/*
 * Rebuilds the nested Mittel chooser form tree so that it matches the current management data.
 * UpdateMittelSelection starts a recursive UpdateNode at the chooser root. Each call finds its
 * data node by IdTx or else by Name, adds subforms for missing data subnodes, drops subforms that
 * have no match and recurses into the rest. It then refreshes or removes its selectable items and
 * lets the manipulator add Mittel. Afterwards RemoveEmptySubforms prunes forms left without
 * children.
 */
using System;
using Pflanzenbau.DocumentationPlugins;
using System.Linq;
using Pflanzenbau.Data;
using BrabeTia;
using BrabeTia.InputForm;
using System.Collections.Generic;
using Pflanzenbau.Dokumentation;

namespace Pflanzenbau
{
    public class BuildMittelHierarchyPlugin : DocumentationPlugin
    {
        MittelSelectionManipulator manipulator;
        MittelSelectionRepresentationCAS mittelRepresentation = new MittelSelectionRepresentationCAS();

        public BuildMittelHierarchyPlugin()
        {
            // The manipulator shares the representation instance that UpdateOrDeleteMittel uses,
            // so added and refreshed items are labelled the same way.
            manipulator = new MittelSelectionManipulator(mittelRepresentation);
        }

        public override void UpdateMittelSelection(MittelSelection mittelSelection)
        {
            // Pruning runs only after the whole tree is rebuilt, so subforms that lost their last
            // item in this pass are removed too.
            UpdateNode(mittelSelection, mittelSelection.Chooser);

            RemoveEmptySubforms(mittelSelection.Chooser);
        }

        public void UpdateNode(MittelSelection selection, Form mittelNode, int depth = 0)
        {
            var mittelFormNode = mittelNode.Data as MittelNode;
            // Captured before any subform is added, so a node that already had children counts as
            // built before and gets its spacing only once.
            var firstTime = !mittelNode.Any();

            MittelNode matchingNode;
            if (mittelFormNode.IdTx != null)
            {
                matchingNode = DataRetriever.GetMittelNodeByPredicate(n => n.IdTx == mittelFormNode.IdTx);
            }
            else
            {
                matchingNode = DataRetriever.GetMittelNodeByPredicate(n => n.Name == mittelFormNode.Name);
            }

            // Without a match the node and its children are left untouched.
            if (matchingNode == null)
                return;

            // The root at depth 0 keeps its own name, while deeper nodes take the current name
            // from the data.
            if (depth > 0)
            {
                mittelNode.Name = matchingNode.Name;
            }

            foreach (var subnode in matchingNode.SubNodes)
            {
                Form form;

                if (subnode.IdTx != null)
                {
                    // Existing subforms are matched by IdTx when the data subnode has one,
                    // otherwise by name, so a renamed node with an IdTx is reused rather than
                    // duplicated.
                    form = mittelNode.OfType<Form>().FirstOrDefault(f => (f.Data as MittelNode).IdTx == subnode.IdTx);
                }
                else
                {
                    form = mittelNode.OfType<Form>().FirstOrDefault(f => f.Name == subnode.Name);
                }

                if (form == null)
                {
                    var subForm = new FilterableForm(subnode.Name);
                    subForm.Data = subnode;

                    // The create action is offered only below the root and only when the feature
                    // flag is on.
                    if (depth > 0 && PflanzenbauFeature.MittelAnlegen)
                    {
                        AddNewResourceFormActionItem(
                            subForm,
                            () => subForm.Open(new AddNewMittelForm(selection, subnode))
                        );
                    }

                    mittelNode.Add(subForm);
                }
            }

            if (firstTime && matchingNode.SubNodes.Any() && matchingNode.Mittel.Any())
            {
                mittelNode.AddSpacing();
            }

            // ToList takes a snapshot, because this loop removes subforms from mittelNode while
            // walking it.
            foreach (var subform in mittelNode.OfType<Form>().ToList())
            {
                var mittelNodeInSubform = subform.Data as MittelNode;

                // Note: Sometimes a Mittel might be both MittelGruppe and part of already selected Mittelsclasses (for example "Insektizid" and the actual product in mittelsklasse "Insektizid (BASF)"
                var matchingMittelNode = DataRetriever.GetMittelNodeByIdTx(DataRetriever.ManagementData, mittelNodeInSubform.IdTx)
                    ?? DataRetriever.GetMittelNodeByPredicate(n => n.Name == mittelNodeInSubform.Name);

                if (matchingMittelNode == null)
                {
                    mittelNode.Remove(subform);
                }
                else
                {
                    UpdateNode(selection, subform, depth + 1);
                }
            }

            // This is a snapshot for the same reason, since UpdateOrDeleteMittel may remove items.
            foreach (var item in mittelNode.OfType<SelectableItem>().ToList())
            {
                UpdateOrDeleteMittel(mittelNode, item);
            }

            // This runs last, after stale items have been removed.
            manipulator.AddOrUpdateMittel(selection, mittelNode, matchingNode.Mittel);
        }

        public static void AddNewResourceFormActionItem(Form form, Action action)
        {
            // Pads with blank entries so the create action always lands at index 2. With no items,
            // two blanks are added. With three items, none are added and it goes before the third.
            while (form.FormActionItems.Count < 2)
            {
                form.FormActionItems.Add(new ActionItem(" ") { Icon = ' ' });
            }

            var formActionItem = new ActionItem(Translate.Anlegen)
            {
                Icon = AppIcon.add_dark,
                Tapped = action
            };

            form.FormActionItems.Insert(2, formActionItem);
        }

        void UpdateOrDeleteMittel(Form parent, SelectableItem item)
        {
            var matchingMittel = DataRetriever.GetMittelByPredicate(m => m.EqualsIdentifier((item.Data as Mittel)));

            // An item whose Mittel still exists but now belongs to another group is removed as
            // well.
            if (matchingMittel == null || (item.Data as Mittel).MittelGruppeIdTx != matchingMittel.MittelGruppeIdTx) // check mittel gruppe
            {
                parent.Remove(item);
            }
            else
            {
                mittelRepresentation.Update(item, matchingMittel);
            }
        }

        void RemoveEmptySubforms(Form form)
        {
            foreach (var subform in form.OfType<Form>().ToList())
            {
                // Children are pruned first, so a subform whose subforms all became empty is
                // itself empty and gets removed.
                RemoveEmptySubforms(subform);

                if (!subform.Any())
                {
                    form.Remove(subform);
                }
            }
        }
    }
}
