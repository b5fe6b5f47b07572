/*
 * Builds a form that charts, for the field cards of one harvest year, how much of a chosen
 * nutrient each fertiliser delivered per field, as stacked horizontal bars. The form holds a
 * nutrient selection and a crop selection; a change in either calls UpdateSchläge, which asks
 * DuengesaldoModel for the category and series lists and swaps in a new HTML item with a
 * Highcharts page, or a text message when nothing matches. The model filters the cards once per
 * harvest year, and GetNährstoff maps a nutrient label to the matching DuengeInfo field.
 * Highcharts and SeriesItem write their strings into JavaScript literals through an escaping
 * helper.
 */
using System;
using System.Linq;
using BrabeTia;
using BrabeTia.InputForm;
using System.Collections.Generic;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class DuengesaldoForm : Form
	{
		GroupItem filterGroup;
		SingleSelectionItem nährstoffSelection;
		SingleSelectionItem fruchtSelection;

		GroupItem charts;
		HtmlItem htmlItem;

		DuengesaldoModel model;

		Schlagkartei neueKartei;
		string neuesErnteJahr;

		public DuengesaldoForm(Schlagkartei kartei, string erntejahr) : base(Translate.Duengesaldo)
		{
			Icon = AppIcon.pflanzenbau_duengemittel_L;
			filterGroup = new GroupItem(Translate.Filter);
			Add(filterGroup);

			charts = new GroupItem("");
			Add(charts);

			// Builds the filters, the model and the first chart; with a null kartei nothing is
			// built.
			OnNewKartei(kartei, erntejahr);
			Show += OnShow;
		}

		void OnShow()
		{
			// Er postet manchmal eine Nachricht, wenn er sich kurzzeitig anzeigt. Wenn diese dann allerdings verschwindet, setzt er die Karte zurück.
			// Deshalb hier der umweg über zwei Variablen
			if (neueKartei != null)
			{
				OnNewKartei(neueKartei, neuesErnteJahr);
				neueKartei = null;
				neuesErnteJahr = null;
			}
		}

		public void SetNewKartei(Schlagkartei kartei, string ernteJahr)
		{
			// setzen jetzt direkt, das er jetzt nicht mehr zurückgesetzt wird.
			OnNewKartei(kartei, ernteJahr);
		}

		/// <summary>
		/// Rebuilds the model and both selections for a new card set and year; a null year is
		/// passed to the model as an empty string.
		/// </summary>
		void OnNewKartei(Schlagkartei kartei, string ernteJahr)
		{
			if (kartei == null)
			{
				return;
			}

			// swapfields
			if (nährstoffSelection != null)
			{
				// The old pair is closed and removed before new items are added, so the filter
				// group never holds two nutrient or crop selections.
				nährstoffSelection.TryClose();
				filterGroup.Remove(nährstoffSelection);
				fruchtSelection.TryClose();
				filterGroup.Remove(fruchtSelection);
			}

			model = new DuengesaldoModel(kartei, ernteJahr ?? "");

			// Both selections pass UpdateSchläge as their callback, which ignores the passed item
			// and reads both current selections itself.
			nährstoffSelection = new SingleSelectionItem(Translate.Naehrstoff, DuengesaldoModel.Nährstoffe.Select(n => new SelectableItem(n, n, SelectableItem.SelectionStyle.Toggle)), UpdateSchläge);
			fruchtSelection = new SingleSelectionItem(Translate.Fruechte, model.GetFrüchte().Select(f => new SelectableItem(f, f, SelectableItem.SelectionStyle.Toggle)), UpdateSchläge);
			filterGroup.AddAll(nährstoffSelection, fruchtSelection);

			// Renders once for the initial, empty state of both selections.
			UpdateSchläge(null);
		}

		void UpdateSchläge(SelectableItem dummy)
		{
			// Data holds the label string set when the options were created, so the cast yields
			// the nutrient or crop name, or null when nothing is selected.
			var nährstoff = nährstoffSelection.CurrentSelection?.Data as string;
			var frucht = fruchtSelection.CurrentSelection?.Data as string;

			List<string> categorien;
			List<SeriesItem> data;
			model.GetChartData(nährstoff, frucht, out categorien, out data);

			// An empty category list means no field matched the nutrient and crop, so a plain
			// message page is shown instead of an empty chart.
			if (categorien.Any())
			{
				var chart = new Highcharts
				{
					Title = Translate.Duengesaldo,
					Categories = categorien,
					Series = data
				};

				replaceHtmlContent(chart.GetHtmlContent());
			}
			else
			{
				var htmlContent = "<html><head></head><body style=\"font-family: 'GothamRounded-Bold', helvetica, san-serif; font-size: 14px; color: #222222;\">" + Translate.ZuIhrerAuswahlLiegenKeineNaehrstoffgabenVor + "</body></html>";
				replaceHtmlContent(htmlContent);
			}
		}

		/// <summary>
		/// Removes the previous item, which is null on the first call, and adds a newly built one
		/// in its place.
		/// </summary>
		void replaceHtmlContent(string newContent)
		{
			charts.Remove(htmlItem);
			htmlItem = new HtmlItem(newContent, true);
			charts.Add(htmlItem);
		}
	}

	public class DuengesaldoModel
	{
		/// <summary>
		/// These labels are the exact values GetNährstoff compares against, and their order is the
		/// order of the nutrient options.
		/// </summary>
		public static readonly string[] Nährstoffe = new string[]
			{
				Translate.N, Translate.P, Translate.K, Translate.Mg, Translate.Ca, Translate.S, Translate.B
			};

		List<SchlagkarteiKarte> AktuelleKarten;
		HashSet<string> Früchte;

		string ernteJahr;
		Schlagkartei kartei;

		/// <summary>
		/// The setter rebuilds the card and crop lists only when the year actually changes; the
		/// constructor depends on this, because the field starts null and assigning a non-null year
		/// runs ErnteJahrChanged.
		/// </summary>
		public string ErnteJahr
		{
			get { return ernteJahr; }
			set
			{
				if (ernteJahr != value)
				{
					ernteJahr = value;
					ErnteJahrChanged();
				}
			}
		}

		public DuengesaldoModel(Schlagkartei kartei, string ernteJahr)
		{
			this.kartei = kartei;
			this.ErnteJahr = ernteJahr;
		}

		/// <summary>
		/// Keeps only cards whose Erntejahr equals the year string and that have at least one
		/// fertiliser entry and one current crop; Früchte gathers the distinct crop names of those
		/// cards for the crop filter.
		/// </summary>
		void ErnteJahrChanged()
		{
			Früchte = new HashSet<string>();
			if (kartei != null)
			{
				AktuelleKarten = kartei.Karten
					.Where(k => k.DüngeInfos.Any() && k.AktuelleFrüchte.Any() && k.Erntejahr == ernteJahr)
					.ToList();

				foreach (SchlagkarteiKarte k in AktuelleKarten)
				{
					foreach (FrüchteInfo f in k.AktuelleFrüchte)
					{
						Früchte.Add(f.Name);
					}
				}
			}
			else
			{
				AktuelleKarten = new List<SchlagkarteiKarte>();
			}
		}

		/// <summary>
		/// Returns the cards with at least one fertiliser entry that carries more than 0 of the
		/// nutrient.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SchlagkarteiKarte> GetSchläge(string nährstoff)
		{
			return AktuelleKarten.Where(k => k.DüngeInfos.Any(d => d.GetNährstoff(nährstoff) > 0));
		}

		public System.Collections.Generic.IEnumerable<string> GetFrüchte()
		{
			return Früchte;
		}

		public void GetChartData(string nährstoff, string frucht, out List<string> categorien, out List<SeriesItem> series)
		{
			categorien = new List<string>();

			// A card is kept only if one of its crops has exactly the selected crop name; the
			// cards are sorted by Name, which sets the bar order.
			var schläge = GetSchläge(nährstoff).Where(s => s.AktuelleFrüchte.Any(f => f.Name == frucht)).OrderBy(s => s.Name).ToList();

			// Only entries with at least 2 of the nutrient define a series, grouped by product
			// name and ordered by the earliest date of those entries. For example, product A first
			// applied in March and product B in February give the series order B, A.
			var mittel = schläge
				.SelectMany(s => s.DüngeInfos, (s, d) => new { s, d })
				.Where(a => a.d.GetNährstoff(nährstoff) >= 2)
				.GroupBy(a => a.d.MittelName, a => a.d)
				.Select(g => new { Name = g.Key, Date = g.Min(a => a.Datum) })
				.OrderBy(s => s.Date)
				.Select(s => s.Name).ToList();

			series = mittel.Select(m => new SeriesItem
			{
				Name = m,
				Values = new List<double>()
			}).ToList();

			// Each series gets exactly one value per card, in category order, so value j of every
			// series belongs to card j.
			foreach (SchlagkarteiKarte schlag in schläge)
			{
				categorien.Add(schlag.Name);

				foreach (SeriesItem s in series)
				{
					s.Values.Add(GetNährstoffForMittel(schlag, nährstoff, s.Name));
				}
			}
		}

		/// <summary>
		/// Sums the nutrient over all of the card's entries with this product name, including those
		/// below the threshold of 2; for example, entries of 40 and 1 give 41.
		/// </summary>
		double GetNährstoffForMittel(SchlagkarteiKarte schlag, string nährstoff, string mittel)
		{
			double result = 0;
			foreach (DuengeInfo d in schlag.DüngeInfos)
			{
				if (d.MittelName == mittel)
				{
					result += d.GetNährstoff(nährstoff);
				}
			}
			return result;
		}
	}

	public static class DuengesaldoModelExtension
	{
		/// <summary>
		/// Mg and Ca read the MgO and CaO values; a label that matches none of the known nutrients
		/// returns 0.
		/// </summary>
		public static double GetNährstoff(this DuengeInfo info, string nährstoff)
		{
			if (nährstoff == Translate.N)
			{
				return info.N;
			}
			if (nährstoff == Translate.P)
			{
				return info.P;
			}
			if (nährstoff == Translate.K)
			{
				return info.K;
			}
			if (nährstoff == Translate.Mg)
			{
				return info.MgO;
			}
			if (nährstoff == Translate.Ca)
			{
				return info.CaO;
			}
			if (nährstoff == Translate.S)
			{
				return info.S;
			}
			if (nährstoff == Translate.B)
			{
				return info.B;
			}
			return 0;
		}
	}

	public class Highcharts
	{
		public string Title { get; set; }
		public List<string> Categories { get; set; }
		public List<SeriesItem> Series { get; set; }

		public HtmlItem CreateHtmlItem()
		{
			return new HtmlItem(GetHtmlContent(), true);
		}

		public string GetHtmlContent()
		{
			var categories = "";
			foreach (string category in Categories)
			{
				categories += "'" + EncodeJsString(category) + "',";
			}

			// Each SeriesItem is written through its ToString as a JavaScript object literal.
			var data = string.Join(",", Series);

			// On Android the scripts are loaded without a folder prefix; on other platforms they
			// are loaded from the Highcharts folder.
			string path = We.Are.Android ? "" : "Highcharts/";

			// The chart height grows with the data: 3 fields and 2 series give 3·40 + 2·20 + 80 =
			// 240 pixels.
			return
@"
<html>
  <head>
    <script src=""" + path + @"highcharts.js""></script>
    <script src=""" + path + @"exporting.js""></script>
  </head>
  <body>
    <div id=""container"" style=""min-width: 310px; height: " + (Categories.Count() * 40 + Series.Count() * 20 + 80) + @"px; margin: 0 auto""></div>
    <script type=text/javascript>
    Highcharts.chart('container', {
chart: {
    type: 'bar'
},
tooltip: {
  followTouchMove: true,
  pointFormat: ""<span style='color:{point.color}'>\u25CF</span> {series.name}: <b>{point.y:.0f}</b><br/>""
},
title: {
    text: '" + EncodeJsString(Title) + @"'
},
xAxis: {
    categories: [ " + categories + @"]
},
yAxis: {
    min: 0,
    title: {
        text: ''
    }
},
legend: {
    align: 'left',
    verticalAlign: 'top',
    backgroundColor: '#FFFFFF',
    x: -10,
    y: 20
},
credits: { enabled: false },
plotOptions: {
    series: {
        stacking: 'normal',
        animation: false
    }
},
navigation: {
buttonOptions: { enabled: false }
},
series: [" + data + @"]
});
    </script>
  </body>
</html>
";
		}

		private static string EncodeJsString(string value)
		{
			var sb = new System.Text.StringBuilder();
			foreach (char c in value ?? "")
			{
				if (char.IsLetterOrDigit(c) || c == ' ' || c == '.' || c == ',' || c == '-' || c == '_')
				{
					sb.Append(c);
				}
				else
				{
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				}
			}
			return sb.ToString();
		}
	}

	public class SeriesItem
	{
		public string Name { get; set; }
		public List<double> Values { get; set; }

		public SeriesItem() { }

		public SeriesItem(string name, List<double> values)
		{
			Name = name;
			Values = values;
		}

		/// <summary>
		/// Uses "." as the decimal separator whatever the current culture, so 12.5 is written as
		/// 12.5 and not as 12,5, which would split the number inside the array.
		/// </summary>
		public override string ToString()
		{
			var nfi = new System.Globalization.NumberFormatInfo();
			nfi.NumberDecimalSeparator = ".";
			return string.Format(@"{{
 name: '{0}',
 data: [{1}]
}}", EncodeJsString(Name), string.Join(",", Values.Select(v => v.ToString(nfi))));
		}

		/// <summary>
		/// Applies the same escaping rule as Highcharts.EncodeJsString, to the series name.
		/// </summary>
		private static string EncodeJsString(string value)
		{
			var sb = new System.Text.StringBuilder();
			foreach (char c in value ?? "")
			{
				if (char.IsLetterOrDigit(c) || c == ' ' || c == '.' || c == ',' || c == '-' || c == '_')
				{
					sb.Append(c);
				}
				else
				{
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				}
			}
			return sb.ToString();
		}
	}
}
