/*
 * Offers the varieties of one crop as a single-choice list whose first entry, "all", is always
 * present and means no variety constraint. SetFrucht collects the distinct varieties from the
 * cards' current crops of that name, and GetKartenFilter wraps a crop filter with a check against
 * the chosen variety.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using Pflanzenbau.Data;
using System.Linq;

namespace Pflanzenbau
{
	public class SorteSelection : SingleSelectionItem
	{
		List<string> sorten;
		readonly SelectableItem DefaultItem = new SelectableItem(Translate.Alle, SelectableItem.SelectionStyle.Multiselect);

		public SorteSelection() : base(Translate.AktuelleSorte, new List<SelectableItem>())
		{
			Init();
		}

		void Init()
		{
			Add(DefaultItem);
			CurrentSelection = DefaultItem;
		}

		public List<string> Sorten
		{
			get { return sorten; }
			set
			{
				// Assigning the list rebuilds every entry and resets the selection to "all", so a
				// previous choice is dropped.
				sorten = value;
				Clear();
				Init();
				if (sorten != null)
					AddAll(Sorten.Select((string f) => new SelectableItem(f, SelectableItem.SelectionStyle.Multiselect)));
			}
		}

		public void SetFrucht(string frucht, List<SchlagkarteiKarte> karten)
		{
			// A missing crop name or card list leaves only the "all" entry.
			if (string.IsNullOrEmpty(frucht) || karten == null)
				Sorten = new List<string>();
			else
				Sorten =
					(
						from k in karten
				        where k.AktuelleFrüchte != null
						from f in k.AktuelleFrüchte
						where f.Sorten != null && f.Name == frucht
						from s in f.Sorten
						select s
					).Distinct().ToList();
		}

		public Func<SchlagkarteiKarte, bool> GetKartenFilter(Func<SchlagkarteiKarte, bool> fruchtFilter)
		{
			// The returned filter reads CurrentSelection each time it runs, so it follows later
			// selection changes without being rebuilt.
			return (k) =>
			{
				if (!fruchtFilter(k))
					return false;
				if(CurrentSelection == null || CurrentSelection == DefaultItem)
					return true;
				// Any current crop carrying the variety name passes, not only the crop chosen in
				// the crop filter.
				return k.AktuelleFrüchte.Any((f) => f.Sorten != null && f.Sorten.Contains(CurrentSelection.Name));
			};
		}
	}
}
