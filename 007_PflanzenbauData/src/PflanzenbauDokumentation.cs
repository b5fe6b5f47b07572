/*
 * One documented activity built on DokumentationBase: its TaetigkeitId, times and duration, the
 * Schlaege, Personen, Maschinen and Mittel involved, and harvest or seeding references. The four
 * reference lists are created on construction and again after Json.NET has filled the object.
 * IsEmpty tests whether anything has been recorded.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using ManagementBase.Data;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class PflanzenbauDokumentation : DokumentationBase
    {
        // Properties
        public string TaetigkeitId {get; set; } 
        public string BetriebsId {get; set; } 
        public double GesamtDauerInH {get; set; } 
        public DateTime? ErsteStartzeit {get; set; } 
        public DateTime? LetzteStoppzeit {get; set; } 
        public string Bemerkung {get; set; } 
        public List<SchlagReference> Schlaege {get; set; } 
        public List<PersonReference> Personen {get; set; } 
        public List<MaschineReference> Maschinen {get; set; } 
        public List<MittelReference> Mittel {get; set; } 
        public ErnteFruchtReference ErnteFrucht {get; set; } 

        /// <summary>
        /// Left out of the output when null, instead of being written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JObject HarvestType { get; set; }

        public AussaatSorteReference AussaatSorte {get; set; } 
        public Dictionary<String, object> AnalyticsData {get; set; } 
        public List<string> Features;
        public string DatabaseGUID;
        public string PlanungsGUID;
        public string DatenbestandName;
        public int AktuellesErntejahr;

        public PflanzenbauDokumentation()
        {
            EnsureListsNotNull();
        }

        /// <summary>
        /// Zeitpunkt comes from DokumentationBase. A negative GesamtDauerInH counts as empty, just
        /// like 0. Features, AnalyticsData, the GUIDs, ErsteStartzeit and LetzteStoppzeit are not
        /// checked.
        /// </summary>
        public bool IsEmpty()
        {
          return Zeitpunkt == default(DateTime) &&
                 String.IsNullOrEmpty(TaetigkeitId) &&
                 GesamtDauerInH <= 0 &&
                 String.IsNullOrEmpty(Bemerkung) &&
                 ((Schlaege == null) || (Schlaege.Count == 0)) &&
                 ((Personen == null) || (Personen.Count == 0)) &&
                 ((Maschinen == null) || (Maschinen.Count == 0)) &&
                 ((Mittel == null) || (Mittel.Count == 0)) &&
                 (ErnteFrucht == null) &&
                 (HarvestType == null) &&
                 (AussaatSorte == null)
                 ;
        }

        /// <summary>
        /// Needed because a JSON null for a list replaces the list the constructor created.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            EnsureListsNotNull();
        }

        /// <summary>
        /// Only these four lists are filled. ErnteFrucht, HarvestType, AussaatSorte, AnalyticsData
        /// and Features may stay null.
        /// </summary>
        void EnsureListsNotNull()
        {
            if (Schlaege == null) Schlaege = new List<SchlagReference>();
            if (Personen == null) Personen = new List<PersonReference>();
            if (Maschinen == null) Maschinen = new List<MaschineReference>();
            if (Mittel == null) Mittel = new List<MittelReference>();
        }
    }
}
