/*
 * Makes sure the fertilizer and plant-protectant branches of the master data's product hierarchy
 * have a node for every product group used in the catalog lists. It runs both when new master data
 * arrives and on insert. It finds the top-level nodes with ids FERTILIZERS and PLANT_PROTECTANTS,
 * collects the distinct group ids from the matching KatalogDaten list, and appends a node with a
 * translated label for each id not yet present. Existing nodes are never changed or removed.
 */
using System.Linq;
using BrabeTia;
using ManagementBase;
using ManagementBase.Data;
using Newtonsoft.Json;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class MissingMittelGroupStammdatenExtension : StammdatenExtension
    {
        public override void OnNewStammdaten(ManagementDataBase stammdaten) => AddMissingMittelCategories(stammdaten);

        public override void OnInsert(ManagementDataBase stammdaten) => AddMissingMittelCategories(stammdaten);

        static void AddMissingMittelCategories(ManagementDataBase stammdaten)
        {
            // Other master-data types, or a missing hierarchy, are left untouched.
            var mittelHierarchy = (stammdaten as Pflanzenbau.Data.ManagementData)?.MittelHierarchy;
            if (mittelHierarchy is null)
                return;

            Report.BusinessLogic("AddMissingMittelCategories", "Hunting Bug for CFNAPP - 2192, AddMissingMittelCategories called");

            AddMissingNodes(mittelHierarchy, "FERTILIZERS", KatalogDaten.Düngemittel);
            AddMissingNodes(mittelHierarchy, "PLANT_PROTECTANTS", KatalogDaten.Pflanzenschutz);
        }

        static void AddMissingNodes(MittelNode mittelHierarchy, string baseNodeIdtx, ManagementBase.Backends.RessourceList<Mittel> ressourceList)
        {
            // If the base node is missing or has no subnode list, nothing is added for that
            // branch.
            var subnodes = mittelHierarchy.SubNodes.Find(n => n.IdTx == baseNodeIdtx)?.SubNodes;
            if (subnodes != null)
            {
                // The snapshot is taken before any additions, so a warning shows the list as it
                // was.
                var jsonOfSubnodes = JsonConvert.SerializeObject(subnodes, Formatting.Indented);

                // Duplicates collapse, e.g. groups A, B, A give the two candidates A and B.
                var distinctCategories = ressourceList.Content.Select(m => m.MittelGruppeIdTx).Distinct()
                    .ToList();

                AddMissingNodes(subnodes, distinctCategories, jsonOfSubnodes);
            }
        }

        static void AddMissingNodes(System.Collections.Generic.List<MittelNode> existingNodes, System.Collections.Generic.List<string> categories, string originalNodes)
        {
            foreach (var category in categories)
            {
                try
                {
                    if (!existingNodes.Any(n => n.IdTx == category))
                        existingNodes.Add(new MittelNode(category, LanguageTranslation.Translate(category)));
                }
                catch (System.Exception ex)
                {
                    // After the exception is reported with the snapshot and the current state, the
                    // same check-and-add is tried once more; an exception there leaves the method.
                    ReportWarning_CFNAPP2192(ex, category, originalNodes, existingNodes, categories);
                    if (!existingNodes.Any(n => n.IdTx == category))
                        existingNodes.Add(new MittelNode(category, LanguageTranslation.Translate(category)));
                }
            }
        }

        static void ReportWarning_CFNAPP2192(System.Exception e, string currentCategory, string originalJson, System.Collections.Generic.List<MittelNode> currentManagementDataItems, System.Collections.Generic.List<string> katalogCategories)
        {
            Report.Warning("Hunting Bug for CFNAPP-2192" +
                $"\nException: {e.ToString()}" +
                $"\ncurrent category: {currentCategory}" +
                $"\noriginal mittel: \n{originalJson}" +
                $"\nManagementData mittel: \n{JsonConvert.SerializeObject(currentManagementDataItems, Formatting.Indented)}" +
                $"\nKatalogCategories: \n{JsonConvert.SerializeObject(katalogCategories, Formatting.Indented)}");
        }
    }
}
