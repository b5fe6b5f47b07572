/*
 * Lists the fields given to it as labels showing their first sowing date, sorted by that date. The
 * title carries the count.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using System.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public class UncompletedSchlägeForm : Form
	{
		public UncompletedSchlägeForm() : base("")
		{
		}

		public void Update(IEnumerable<SchlagkarteiKarte> kartenWithoutFruchtAndInfos)
		{
			Clear();
			var items = kartenWithoutFruchtAndInfos
				.Select((k) => CreateItemFromKarte(k))
				.OrderBy((i) => GetFirstAussaatDate(i.Data as SchlagkarteiKarte))
				.ToList();
			Name = string.Format(Translate.unfertigeSchlaege, kartenWithoutFruchtAndInfos.Count());
			AddAll(items);
		}

		public LabelItem CreateItemFromKarte(SchlagkarteiKarte karte)
		{
			var item = new LabelItem(karte.Name) { LongSummary = true };
			item.Data = karte;
			// A field with no sowing date shows the label with nothing after it.
			item.Summary = Translate.Aussaat + ":  " + GetFirstAussaatDate(karte)?.ToShortDateString();
			return item;
		}

		public DateTime? GetFirstAussaatDate(SchlagkarteiKarte karte)
		{
			// Takes the first entry in list order, which is not necessarily the earliest date.
			return karte.AussaatInfos?.FirstOrDefault()?.Datum;
		}
	}
}
