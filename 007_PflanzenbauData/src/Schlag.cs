/*
 * A Stammdatum record for one Erntejahr that gathers AktuelleFruechte, Vorfruechte and lists of
 * seeding, harvest, Entzug, Duenge, Pflanzenschutz, machine and remark entries. It also holds
 * summaries, the last soil test and GeoJSON features. The list properties are created in the
 * constructor and again after deserialization, so entries can be added at once. The summary
 * objects, the soil test and GeoJsonFeatures are not created and may be null. CultureId and
 * HasPermanentCrop are both derived from AktuelleFruechte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using ManagementBase.GeoJson;

namespace Pflanzenbau.Data
{
    public class Schlag : Stammdatum
    {
        public Schlag()
        {
            EnsureListsNotNull();
        }

        /// <summary>
        /// A JSON null for a list would replace the constructor's empty list, so the fill runs
        /// again after deserialization to restore it.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            EnsureListsNotNull();
        }

        public short Erntejahr {get; set; }
        public string Nummer {get; set; }
        /// <summary>
        /// Four decimals when written.
        /// </summary>
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double Flaeche {get; set; }
        public string BetriebId {get; set; }
        public string GruppenName {get; set; }    // The name of the main Gruppe (calculated by the backend)
        public List<AngebauteFrucht> AktuelleFruechte {get; set; }
        public List<AngebauteFrucht> Vorfruechte {get; set; }
        public List<AussaatInfo> AussaatInfo {get; set; }
        public List<ErnteInfo> ErnteInfo {get; set; }
        public List<NaehrstoffEntzug> NaehrstoffEntzuege {get; set; }
        public List<DuengeInfo> DuengeInfo {get; set; }
        public DuengeInfoSummary DuengeInfoSummary {get; set; }
        public DuengeInfoSeason DuengeInfoHerbst {get; set; }
        public DuengeInfoSeason DuengeInfoFruehjahr {get; set; }
        public Bodenuntersuchung LetzteBodenuntersuchung {get; set; }
        public List<PflanzenschutzInfo> PflanzenschutzInfo {get; set; }
        public PflanzenschutzInfoSummary PflanzenschutzInfoSummary {get; set; }
        public List<MaschinenInfo> MaschinenInfo {get; set; }
        public List<BemerkungInfo> BemerkungInfo {get; set; }
        public GeoJsonFeatureCollection GeoJsonFeatures {get; set; }
        public String OfficialId { get; set; }
        public String HarvestUnit { get; set; }

        /// <summary>
        /// Taken from the first AktuelleFruechte entry, so list order decides the result, and it is
        /// null when the list is empty. Without JsonIgnore it is written to JSON, but having no
        /// setter it is not read back.
        /// </summary>
        public String CultureId
        {
            get
            {
                if (AktuelleFruechte == null || AktuelleFruechte.Count == 0)
                    return null;

                return AktuelleFruechte[0].FruchtId;
            }
        }

        /// <summary>
        /// Not serialized. Every current crop's SowingType is compared with "PERMANENT_CROP" by
        /// exact, case-sensitive equality, and an empty list gives false.
        /// </summary>
        [JsonIgnore]
        public bool HasPermanentCrop
        {
            get
            {
                return AktuelleFruechte.Any(f => f.SowingType == "PERMANENT_CROP");
            }
        }

        private void EnsureListsNotNull()
        {
            if (AktuelleFruechte == null) AktuelleFruechte = new List<AngebauteFrucht>();
            if (Vorfruechte == null) Vorfruechte = new List<AngebauteFrucht>();
            if (this.AussaatInfo == null) this.AussaatInfo = new List<AussaatInfo>();
            if (this.ErnteInfo == null) this.ErnteInfo = new List<ErnteInfo>();
            if (NaehrstoffEntzuege == null) NaehrstoffEntzuege = new List<NaehrstoffEntzug>();
            if (this.DuengeInfo == null) this.DuengeInfo = new List<DuengeInfo>();
            if (this.PflanzenschutzInfo == null) this.PflanzenschutzInfo = new List<PflanzenschutzInfo>();
            if (this.MaschinenInfo == null) this.MaschinenInfo = new List<MaschinenInfo>();
            if (this.BemerkungInfo == null) this.BemerkungInfo = new List<BemerkungInfo>();
        }
    }
}
