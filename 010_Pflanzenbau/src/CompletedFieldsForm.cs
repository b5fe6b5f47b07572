/*
 * Rebuilds a list of fields that have a record for the chosen product, ordered by first sowing
 * date and headed by an area-weighted average application rate. Each Update call clears the form
 * and refills it, so the title count, average and rows always come from the same call.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using System.Linq;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public class CompletedFieldsForm : Form
	{
		LabelItem durchschnittsmenge = new LabelItem(Translate.Durschnittsmenge);
		HeadlineItem durchschnittsmengeSpacing = new HeadlineItem("");

		public CompletedFieldsForm() : base("")
		{
		}

		public void Update(IEnumerable<SchlagkarteiKarte> kartenWithFruchtAndInfos, ProduktSelection produktSelection)
		{
			Clear();
			Name = string.Format(Translate.fertigeSchlaege, kartenWithFruchtAndInfos.Count());

			List<ArbeitsstatusItem> items = kartenWithFruchtAndInfos
				.Select((k) => new ArbeitsstatusItem(k, produktSelection.CurrentProdukt))
				.OrderBy((i) => i.Karte.AussaatInfos?.FirstOrDefault()?.Datum).ToList();

			durchschnittsmenge.Summary = GetSummaryForDurchschnittsmenge(items);

			Add(durchschnittsmenge);
			Add(durchschnittsmengeSpacing);
			AddAll(items);
		}

		/// <summary>
		/// Weights each field's summed amount by its area; fields of 2 ha at 100 and 3 ha at 50
		/// give (200 + 150) / 5 = 70. The unit is taken from the first item only, and an empty list
		/// yields an empty summary.
		/// </summary>
		string GetSummaryForDurchschnittsmenge(List<ArbeitsstatusItem> items)
		{
			if (!items.Any())
				return "";
			double gesamtAusbringmenge = 0;
			double gesamtFläche = 0;

			foreach(var item in items)
			{
				double hectar = item.Karte.Flaeche;
				gesamtAusbringmenge += item.SummeAusbringmengen * hectar;
				gesamtFläche += hectar;
			}

			return $"{Math.Round(gesamtAusbringmenge / gesamtFläche, 2)} {items.First().EinheitAusbringmengen} / {Translate.ha}";
		}
	}
}
