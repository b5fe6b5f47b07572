/*
 * Holds the field cards for a set of farms and harvest years, along with crop and farm name lists
 * that are sorted when a whole list is assigned. Every card query first narrows Karten to the
 * given farm names and harvest year through one shared filter. Depending on the query, it then
 * keeps one card per field, keeps cards with a given crop, or keeps cards with no crop. Finally it
 * orders the result by name or by number. SchlagkarteiKarte carries a field's data and summaries,
 * and FrüchteInfo describes one crop on it.
 */
using System.Collections.Generic;
using System.Linq;
using ManagementBase;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
	public class Schlagkartei : Kartei
	{
		/// <summary>
		/// Sorting happens only when a whole list is assigned; items added through the getter keep
		/// their insertion order.
		/// </summary>
		List<string> früchte = new List<string>();

		public string AktuellesErntejahr;

		public List<string> Früchte
		{
			get { return früchte; }
			set
			{
				// Store values as sorted as unit tests require value order
				früchte = value.OrderBy(f => f).ToList();
			}
		}

		List<string> betriebe = new List<string>();

		public List<string> Betriebe
		{
			get { return betriebe; }
			set
			{
				// Store values as sorted as unit tests require value order
				betriebe = value.OrderBy(b => b).ToList();
			}
		}

		public List<SchlagkarteiKarte> Karten = new List<SchlagkarteiKarte>();

		/// <summary>
		/// Returns the distinct harvest years of cards whose farm is in the given set, sorted as
		/// strings; for example, years "2021", "2020", "2021" give ["2020", "2021"], and an empty
		/// farm set gives an empty array.
		/// </summary>
		public string[] GetErntejahre(IEnumerable<string> betriebe)
		{
			return Karten
				.Where(field => betriebe.Contains(field.Betrieb))
				.Select(field => field.Erntejahr)
				.Distinct()
				.OrderBy(s => s)
				.ToArray();
		}

		/// <summary>
		/// Lazily evaluated, so each caller's further Where and OrderBy run in a single pass over
		/// Karten.
		/// </summary>
		IEnumerable<SchlagkarteiKarte> GetKartenExpression(List<string> betriebe, string erntejahr)
		{
			return Karten.Where(field => betriebe.Contains(field.Betrieb) && field.Erntejahr == erntejahr);
		}

		public List<SchlagkarteiKarte> GetKarten(List<string> betriebe, string erntejahr, SchlagSortierung.Option sorting)
		{
			// Grouping keeps the first card in Karten order for each SchlagId, so a field with
			// several cards appears once.
			IEnumerable<SchlagkarteiKarte> raw = GetKartenExpression(betriebe, erntejahr)
				.GroupBy(s => s.SchlagId)
				.Select(group => group.First());

			// Any option other than ByName falls back to ordering by number with
			// SchlagNummerComparer.
			if (sorting == SchlagSortierung.Option.ByName)
				raw = raw.OrderBy(s => s.Name);
			else
				raw = raw.OrderBy(s => s.Nummer, new SchlagNummerComparer());

			return raw.ToList();
		}

		/// <summary>
		/// Keeps every matching card, including several with the same SchlagId.
		/// </summary>
		public List<SchlagkarteiKarte> GetKarten(List<string> betriebe, string erntejahr, string frucht, SchlagSortierung.Option sorting)
		{
			// The crop must equal a FrüchteInfo name exactly; a card listing that crop twice still
			// appears once, because the filter runs per card.
			IEnumerable<SchlagkarteiKarte> raw = GetKartenExpression(betriebe, erntejahr).Where(s => s.AktuelleFrüchte.Select(f => f.Name).Contains(frucht));

			if (sorting == SchlagSortierung.Option.ByName)
				raw = raw.OrderBy(s => s.Name);
			else
				raw = raw.OrderBy(s => s.Nummer, new SchlagNummerComparer());

			return raw.ToList();
		}

		public List<SchlagkarteiKarte> GetKartenOhneFrucht(List<string> betriebe, string erntejahr, SchlagSortierung.Option sorting)
		{
			// Keeps cards whose crop list is empty; AktuelleFrüchte must be non-null here.
			IEnumerable<SchlagkarteiKarte> raw = GetKartenExpression(betriebe, erntejahr).Where(s => s.AktuelleFrüchte.Count <= 0);

			if (sorting == SchlagSortierung.Option.ByName)
				raw = raw.OrderBy(s => s.Name);
			else
				raw = raw.OrderBy(s => s.Nummer, new SchlagNummerComparer());

			return raw.ToList();
		}

		public SchlagkarteiKarte GetKarte(string kartenId)
		{
			// Yields null when no card has this Id, and the first card in list order when several
			// do.
			return Karten.Find(field => field.Id == kartenId);
		}

		/// <summary>
		/// Matches on the simple type name, so a type with one of these names from any namespace
		/// maps the same way; every other name yields "UNKNOWN".
		/// </summary>
		static string GetActivityName(System.Type infoType)
		{
			switch (infoType.Name)
			{
				case "ErnteInfo":
					return "HARVESTING";
				case "AussaatInfo":
					return "SOWING";
				case "DuengeInfo":
					return "TOFERTILIZE";
				case "MaschinenInfo":
					return "MACHINEUSAGE";
				case "PflanzenschutzInfo":
					return "PLANTPROTECTING";
			}
			return "UNKNOWN";
		}
	}

	public class SchlagkarteiKarte
	{
		// Properties of the Field
		public string Id;
		public string SchlagId;
		public string Name;
		public string Nummer;
		public double Flaeche;
		public string Erntejahr;
		public string Betrieb;
		public List<FrüchteInfo> AktuelleFrüchte;

		public string aktuelleFrüchteSummary;
		public string vorfrüchteSummary;

		public DuengeInfoSummary DuengeInfoSummary;
		
		public DuengeInfoSeason DuengeInfoSummaryHerbst { get; set; }

		public DuengeInfoSeason DuengeInfoSummaryFruehjahr { get; set; }

		public PflanzenschutzInfoSummary PflanzenschutzInfoSummary;

		// Collections of data
		public List<PflanzenschutzInfo> PflanzenschutzInfo { get; set; }
		public List<DuengeInfo> DüngeInfos { get; set; }
		public List<MaschinenInfo> MaschinenInfos { get; set; }
		public List<BemerkungInfo> BemerkungInfos { get; set; }
		public List<AussaatInfo> AussaatInfos { get; set; }
		public List<ErnteInfo> ErnteInfos { get; set; }
	}

	public class FrüchteInfo
	{
		public string Name { get; set; }
		public double Fläche { get; set; }
		public List<string> Sorten { get; set; }
	}
}
