/*
 * When new master data has exactly two top-level product nodes without ids, assigns FERTILIZERS to
 * the first and PLANT_PROTECTANTS to the second, the ids the group extension searches for.
 */
using ManagementBase;
using ManagementBase.Data;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class MissingMittelNodeIdtxStammdatenExtension : StammdatenExtension
    {
        public override void OnNewStammdaten(ManagementDataBase stammdaten)
        {
            var nodes = (stammdaten as Pflanzenbau.Data.ManagementData)?.MittelHierarchy?.SubNodes;

            if (nodes != null && nodes.Count == 2 && nodes[0].IdTx == null && nodes[1].IdTx == null)
            {
                nodes[0].IdTx = "FERTILIZERS";
                nodes[1].IdTx = "PLANT_PROTECTANTS";
            }
        }
    }
}
