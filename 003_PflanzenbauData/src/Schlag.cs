/*
 * Describes one field for a harvest year with everything recorded on it: current and previous
 * crops, sowing, harvest, nutrient removal, fertilizing, plant protection, machine use and notes,
 * plus summaries, the latest soil test, GeoJSON shapes and a harvest unit. The record lists are
 * created in the constructor and again after Json.NET fills the object. Single-object members such
 * as the summaries and the soil test are not created and may be null. HasPermanentCrop reads
 * AktuelleFruechte and relies on that list existing.
 */
using System.Collections.Generic;
using System.Linq;
using ManagementBase.GeoJson;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace Pflanzenbau.Data
{
	public class Schlag : Stammdatum
	{
		public Schlag()
		{
			EnsureListsNotNull();
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			EnsureListsNotNull();
		}

		public short Erntejahr { get; set; }
		public string Nummer { get; set; }
		
		/// <summary>
		/// Written rounded to four decimals, so 1.23456 becomes 1.2346.
		/// </summary>
		[JsonConverter(typeof(DoubleConverter<PArea>))]
		public double Flaeche { get; set; }
		public string BetriebId { get; set; }
		public string GruppenName { get; set; }
		public List<AngebauteFrucht> AktuelleFruechte { get; set; }
		public List<AngebauteFrucht> Vorfruechte { get; set; }
		public List<AussaatInfo> AussaatInfo { get; set; }
		public List<ErnteInfo> ErnteInfo { get; set; }
		public List<NaehrstoffEntzug> NaehrstoffEntzuege { get; set; }
		public List<DuengeInfo> DuengeInfo { get; set; }
		public DuengeInfoSummary DuengeInfoSummary { get; set; }
		public DuengeInfoSeason DuengeInfoHerbst { get; set; }
		public DuengeInfoSeason DuengeInfoFruehjahr { get; set; }
		public Bodenuntersuchung LetzteBodenuntersuchung { get; set; }
		public List<PflanzenschutzInfo> PflanzenschutzInfo { get; set; }
		public PflanzenschutzInfoSummary PflanzenschutzInfoSummary { get; set; }
		public List<MaschinenInfo> MaschinenInfo { get; set; }
		public List<BemerkungInfo> BemerkungInfo { get; set; }

		public GeoJsonFeatureCollection GeoJsonFeatures { get; set; }
		public string HarvestUnit { get; set; }

		[JsonIgnore]
		public bool HasPermanentCrop => AktuelleFruechte.Any(f => f.SowingType == "PERMANENT_CROP");

		/// <summary>
		/// Creates only the lists that are null, so data read from JSON is kept.
		/// </summary>
		private void EnsureListsNotNull()
		{
			if (AktuelleFruechte == null)
				AktuelleFruechte = new List<AngebauteFrucht>();

			if (Vorfruechte == null) 
				Vorfruechte = new List<AngebauteFrucht>();

			if (AussaatInfo == null) 
				AussaatInfo = new List<AussaatInfo>();

			if (ErnteInfo == null) 
				ErnteInfo = new List<ErnteInfo>();

			if (NaehrstoffEntzuege == null) 
				NaehrstoffEntzuege = new List<NaehrstoffEntzug>();

			if (DuengeInfo == null)
				DuengeInfo = new List<DuengeInfo>();

			if (PflanzenschutzInfo == null)
				PflanzenschutzInfo = new List<PflanzenschutzInfo>();

			if (MaschinenInfo == null)
				MaschinenInfo = new List<MaschinenInfo>();

			if (BemerkungInfo == null)
				BemerkungInfo = new List<BemerkungInfo>();
		}
	}
}
