/*
 * Lists the products used on field cards within a time period for single selection, with
 * fertilisers and plant protection products each placed under their own headline.
 * UpdateTimePeriod, ChangeFruchtFilter and ChangeKarten each swap one input, clear the list and
 * rebuild it through CreateAndAddItems, so the period, the crop filter and the cards are always
 * applied together. Until a period is set, both finders return empty lists and only a no-products
 * label is shown. CurrentProdukt returns the Produkt stored as the Data of the selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
	public class ProduktSelection : SingleSelectionItem
	{
		private List<SchlagkarteiKarte> Karten { get; set; }

		private TimePeriod Zeitraum { get; set; }

		/// <summary>
		/// Aktuell ausgewähltes Produkt.
		/// </summary>
		/// <value>The current Produkt.</value>
		public Produkt CurrentProdukt
		{
			get
			{
				if (CurrentSelection == null)
				{
					return null;
				}
				return CurrentSelection.Data as Produkt;
			}
		}

		private HeadlineItem düngemittelHeadline = new HeadlineItem(Translate.Duengemittel);
		private HeadlineItem pflanzenschutzmittelHeadline = new HeadlineItem(Translate.Pflanzenschutzmittel);
		private HeadlineItem saatgutHeadline = new HeadlineItem(Translate.Saatgut);

		/// <summary>
		/// The default accepts every card, so the lists can be built before a crop filter is set.
		/// </summary>
		private Func<SchlagkarteiKarte, bool> FruchtFilter
		{
			get;
			set;
		} = k => true;

		/// <summary>
		/// No items are built here; the list stays empty until one of the update methods runs.
		/// </summary>
		public ProduktSelection(List<SchlagkarteiKarte> karten) : base(Translate.Produkt, new List<FormItem>())
		{
			Karten = karten;
		}

		/// <summary>
		/// Erstellt eine von Zeitraum und Fruchtfilter abhängige Liste an Produkten.
		/// </summary>
		/// <param name="zeitraum">Zeitraum.</param>
		public void UpdateTimePeriod(TimePeriod zeitraum)
		{
			this.Clear();

			Zeitraum = zeitraum;

			CreateAndAddItems();
		}

		/// <summary>
		/// Updates Karten filter in the current timeperiod.
		/// </summary>
		/// <param name="fruchtFilter">Frucht filter.</param>
		public void ChangeFruchtFilter(Func<SchlagkarteiKarte, bool> fruchtFilter)
		{
			this.Clear();
			FruchtFilter = fruchtFilter;
			CreateAndAddItems();
		}

		public void ChangeKarten(List<SchlagkarteiKarte> karten)
		{
			this.Clear();
			Karten = karten;
			CreateAndAddItems();
		}

		private void CreateAndAddItems()
		{
			// Fertilisers come first, then plant protection products; a headline is added only
			// when its section has entries.
			var düngemittel = CreateSelectableItems(FindDüngemittel());

			if (düngemittel.Any())
			{
				this.Add(düngemittelHeadline);
				this.AddAll(düngemittel);
			}

			var pflanzenschutzmittel = CreateSelectableItems(FindPflanzenschutzmittel());

			if (pflanzenschutzmittel.Any())
			{
				this.Add(pflanzenschutzmittelHeadline);
				this.AddAll(pflanzenschutzmittel);
			}

			// The list is still empty only when both sections were empty, and then a single label
			// replaces it.
			if (!this.Any())
			{
				this.Add(new LabelItem(Translate.KeineProdukte));
			}
		}

		private List<SelectableItem> CreateSelectableItems(List<Produkt> produkte)
		{
			return produkte
				.Select(p => new SelectableItem(p.Name, SelectableItem.SelectionStyle.Toggle) { Data = p })
				.ToList();
		}

		public List<Produkt> FindDüngemittel()
		{
			if (Zeitraum == null || Karten == null)
			{
				return new List<Produkt>();
			}

			// Collects the names of fertiliser entries dated within the period from cards that
			// pass the crop filter; Distinct works on the name, so a product used on three cards
			// appears once.
			return Karten
				.Where(FruchtFilter)
				.Where(k => k.DüngeInfos != null)
				.SelectMany(k => k.DüngeInfos)
				.Where(i => Zeitraum.Includes(i.Datum))
				.Select(i => i.MittelName)
				.Distinct()
				.Select(s => new Produkt(s, ProduktType.Düngemittel))
				.ToList();
		}

		public List<Produkt> FindPflanzenschutzmittel()
		{
			if (Zeitraum == null || Karten == null)
			{
				return new List<Produkt>();
			}

			// Same pipeline as FindDüngemittel, over the plant protection entries.
			return Karten
				.Where(FruchtFilter)
				.Where(k => k.PflanzenschutzInfo != null)
				.SelectMany(k => k.PflanzenschutzInfo)
				.Where(i => Zeitraum.Includes(i.Datum))
				.Select(i => i.MittelName)
				.Distinct()
				.Select(s => new Produkt(s, ProduktType.Pflanzenschutzmittel))
				.ToList();
		}
	}

	/// <summary>
	/// Pairs a product name with its type; both are set only in the constructor.
	/// </summary>
	public class Produkt
	{
		public string Name { get; private set; }
		public ProduktType Type { get; private set; }

		public Produkt(string name, ProduktType type)
		{
			this.Name = name;
			this.Type = type;
		}
	}
}
