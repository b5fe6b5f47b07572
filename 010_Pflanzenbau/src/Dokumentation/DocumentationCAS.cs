/*
 * DocumentationBuilder creates its seed selection through a virtual factory, and the CAS builder
 * swaps in SaatgutSelectionCAS. UpdateSortenItem brings the crop (Frucht) and variety (Sorte)
 * items in line with fresh lists from DataRetriever. It adds crops that are not yet shown and
 * drops crops that are gone. For each remaining crop it refreshes data and name, adds new
 * varieties and removes missing ones. Matching uses EqualsIdentifier, not object identity, and a
 * vanished selected variety clears Reference.
 */
using System.Collections.Generic;
using System.Linq;
using ManagementBase.Data;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using BrabeTia;

namespace Pflanzenbau.Dokumentation
{
	public class DocumentationBuilder
    {
        public Form CreateDummyFormToShowExample(object irgendwas)
        {
            SaatgutSelection saatgut = CreateSaatgutSelection();
            Form f = new Form("");
            f.Add(saatgut);
            return f;
        }

        public virtual SaatgutSelection CreateSaatgutSelection() => new SaatgutSelection();
    }

    public class DocumentationBuilderCAS : DocumentationBuilder
    {
        public override SaatgutSelection CreateSaatgutSelection()
        {
            return new SaatgutSelectionCAS();
        }
    }

    public class SaatgutSelectionCAS : SaatgutSelection
    {
        protected override void UpdateSortenItem()
        {
            // Reference is captured before Selection is cleared and assigned again at the end, as
            // null if the selected variety disappeared.
            var reference = Reference;
            var früchte = DataRetriever.GetFrüchte();
            var sorten = DataRetriever.GetSorten();

		    // Selection is copied and cleared, then refilled from this list, so existing crops
		    // keep their order and new crops follow them.
		    var fruchtItems = Selection.ToList();
            Selection.Clear();

            foreach (var frucht in früchte.Where(f => fruchtItems.All(f2 => !(f2.Data as Frucht).EqualsIdentifier(f))))
            {
                fruchtItems.Add(new FruchtSelectionItem(this, frucht));
            }

            // ToList materialises the matches so removing from fruchtItems does not change the
            // sequence being enumerated.
            foreach (FormItem fi in fruchtItems.Where(f => früchte.All(f2 => !(f2).EqualsIdentifier(f.Data as Frucht))).ToList())
            {
                fruchtItems.Remove(fi);
            }

            foreach (var fruchtForm in fruchtItems.Cast<FruchtSelectionItem>().ToList())
            {
                var frucht = früchte.Find(f => (fruchtForm.Data as Frucht).EqualsIdentifier(f));

                if (frucht == null)
                    continue;

                // The item takes the freshly retrieved instance, so later reads see current data
                // rather than the old object.
                fruchtForm.Data = frucht;
                fruchtForm.Name = frucht.Name;

                // Takes this crop's varieties by FruchtId and keeps only those that no child item
                // represents yet.
                foreach (var sorte in sorten.Where(s => s.FruchtId == (fruchtForm.Data as Frucht).Id).ToList().Where(s => fruchtForm.All(s2 => !(s2.Data as Sorte).EqualsIdentifier(s))).ToList())
                {
                    fruchtForm.Add(new SelectableItem(sorte.Name, sorte));
                }
                       
                // A snapshot is needed because items are removed from fruchtForm inside the loop.
                foreach (var item in fruchtForm.Cast<SelectableItem>().ToList())
                {
                    var sorte = sorten.Find(s => (item.Data as Sorte).EqualsIdentifier(s));

                    if (sorte == null)
                    {

                        // For example, if the checked variety was deleted upstream, Reference
                        // becomes null when it is assigned at the end.
                        if (item.Selected)
                            reference = null;
                        
                        fruchtForm.Remove(item);
                        continue;
                    }

                    UpdateSelectableItem(item, sorte);
                }                
            }

            Selection.AddAll(fruchtItems);
            Reference = reference;
        }

        protected override void UpdateSelectableItem(SelectableItem item, Sorte s)
        {
            item.Data = s;
            item.Name = s.Name;
        }
    }

	/// <summary>
	/// Groups one crop's variety items. When SortenAnlegen is enabled, it adds an action that opens
	/// AddNewSorteForm for that crop and its owning selection.
	/// </summary>
	public class FruchtSelectionItem : FilterableForm
	{
		SaatgutSelection saatgut;

		public FruchtSelectionItem(SaatgutSelection saatgut, Pflanzenbau.Data.Frucht frucht) : base(frucht.Name)
		{
			Data = frucht;
			this.saatgut = saatgut;

			if (PflanzenbauFeature.SortenAnlegen)
				DocumentationResourceSelection<AussaatSorteReference>.AddNewResourceFormActionItem(this, NeueSorteAnlegen);
		}

		void NeueSorteAnlegen()
		{
			var form = new AddNewSorteForm(saatgut, Data as Frucht);
			Open(form);
		}
	}
}
