using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia.InputForm;
using ManagementBase;

namespace Pflanzenbau
{
	public class FruchtSelection : SingleSelectionItem
	{
		/// <summary>
		/// Liste mit den Früchten.
		/// </summary>
		public List<string> Früchte
		{
			get { return früchte; }
			set
			{
				// Setting the list always rebuilds the options from scratch and resets the
				// selection to the "all" entry, even when the same list is assigned again.
				this.früchte = value;
				this.Clear();
				this.Add(AlleItem);
				CurrentSelection = AlleItem;
				// A null list leaves only the "all" entry.
				if (früchte != null)
				{
					AddAll(Früchte.Select(f => new SelectableItem(f, f, SelectableItem.SelectionStyle.Toggle)));
				}
			}
		}

		readonly SelectableItem AlleItem = new SelectableItem(Translate.Alle, SelectableItem.SelectionStyle.Toggle);
		List<string> früchte;

		public FruchtSelection(List<string> früchte) : base(Translate.AktuelleFrucht, new List<SelectableItem>())
		{
			Früchte = früchte;
		}

		/// <summary>
		/// Gibt einen Filter-Funktion für Frucktaufträge zurück, die der aktuell ausgewählten Frucht entsprechen.
		/// Wird eine nächste Selection ausgewählt, ändert sich diese.
		/// </summary>
		/// <value>The kartenfilter.</value>
		public Func<SchlagkarteiKarte, bool> KartenFilter
		{
			// The filter reads CurrentSelection each time it runs, so a filter captured earlier
			// follows later selection changes. No selection or the "all" entry lets every card
			// through.
			get { return k => CurrentSelection != null && CurrentSelection != AlleItem ? k.AktuelleFrüchte.Any(f => f.Name == CurrentSelection.Name) : true; }
		}
	}
}
