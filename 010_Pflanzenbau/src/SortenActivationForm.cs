/*
 * Lists, for one Frucht, the catalog Sorten that belong to it and have no match in the Stammdaten,
 * sorted by name, as selectable items of an activation form.
 */
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase.Backends;
using Pflanzenbau.Data;
using Pflanzenbau.Dokumentation;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class SortenActivationForm : RessourceActivateForm<Sorte>
    {
        private Frucht frucht => Data as Frucht;

        public SortenActivationForm(RessourceList<Sorte> ressourceList, Frucht frucht) : base("", ressourceList)
        {
            new LabelRepresentation(frucht.Name).WriteTo(this);
            Data = frucht;
            Icon = AppIcon.pflanzenbau_frucht_L;
        }

        protected override List<SelectableItem> CreateItems()
        {
            // Keeps a Sorte only if its FruchtId equals the stored Frucht's Id and DataRetriever
            // finds no Sorte with its UUID.
            var sorten = ressourceList.Content.Where(s => s.FruchtId == frucht.Id).Where(NotInStammdaten).OrderBy(s => s.Name).ToList();
            return sorten.Select(CreateItem).ToList();
        }

        private static bool NotInStammdaten(Sorte sorte) => DataRetriever.GetSorteWithUuid(sorte.UUID) is null;
    }
}
