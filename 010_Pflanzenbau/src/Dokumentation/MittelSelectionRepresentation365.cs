/*
 * Labels a Mittel with its name, split by LabelRepresentation, and appends a translated category
 * to the summary.
 */
using BrabeTia.InputForm;
using ManagementBase.Data;

using Pflanzenbau.Data;
using Pflanzenbau.Util;
using BrabeTia;

namespace Pflanzenbau.Dokumentation
{
    public class MittelSelectionRepresentation365 : MittelSelectionRepresentation 
    {
        public override LabelRepresentation CreateLabelRepresentation(Mittel mittel)
        {
            return new LabelRepresentation(mittel.Name).AppendToSummary(GetCategory(mittel));
        }

        string GetCategory(Mittel mittel)
        {
            MittelNode node = DataRetriever.GetMittelNodeFromMittel(mittel);
            string cat = node?.Name;

            // Falls back to MittelGruppeIdTx when the Mittel has no hierarchy node. The hierarchy
            // root itself yields an empty category.
            if (node == null)
                cat = mittel.MittelGruppeIdTx;
            else if (node == DataRetriever.ManagementData.MittelHierarchy)
                cat = "";

            return cat?.Translate();
        }
    }
}
