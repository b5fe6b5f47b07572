/*
 * Records one crop-work documentation entry: activity, farm, duration and times, a note, and
 * references to fields, people, machines, products, a harvested crop, a harvest type kept as raw
 * JSON and a sown variety, plus database identity and feature names. The four reference lists are
 * created in the constructor and again after Json.NET deserialization; the other references stay
 * null until set. IsEmpty tells whether anything was entered.
 */
using System.Collections.Generic;
using ManagementBase.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using System;

namespace Pflanzenbau.Data
{
	public class PflanzenbauDokumentation : DokumentationBase
	{
		public string TaetigkeitId { get; set; }
		public string BetriebsId { get; set; }
		public double GesamtDauerInH { get; set; }
		public DateTime? ErsteStartzeit { get; set; }
		public DateTime? LetzteStoppzeit { get; set; }
		public string Bemerkung { get; set; }
		public List<SchlagReference> Schlaege { get; set; }
		public List<PersonReference> Personen { get; set; }
		public List<MaschineReference> Maschinen { get; set; }
		public List<MittelReference> Mittel { get; set; }
		public ErnteFruchtReference ErnteFrucht { get; set; }
		/// <summary>
		/// HarvestType is left out of JSON when null and is kept as a raw JObject, so its content
		/// is not checked here.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public JObject HarvestType { get; set; }
        public AussaatSorteReference AussaatSorte { get; set; }

		/// <summary>
		/// Not created by the constructor or after deserialization, so Features may be null.
		/// </summary>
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
		/// True only when Zeitpunkt still holds DateTime's default, no activity id or note is set,
		/// duration is zero or below, all four lists are empty and harvest crop, harvest type and
		/// sown variety are null. Farm id, start and stop times, Features and the database members
		/// are not checked, so an entry with only ErsteStartzeit set still counts as empty.
		/// </summary>
		public bool IsEmpty()
		{
			return
				this.Zeitpunkt == default(System.DateTime) &&
				string.IsNullOrEmpty(this.TaetigkeitId) &&
				this.GesamtDauerInH <= 0 &&
				string.IsNullOrEmpty(this.Bemerkung) &&
				(this.Schlaege == null || this.Schlaege.Count == 0) &&
				(this.Personen == null || this.Personen.Count == 0) &&
				(this.Maschinen == null || this.Maschinen.Count == 0) &&
				(this.Mittel == null || this.Mittel.Count == 0) &&
				this.ErnteFrucht == null && this.HarvestType == null &&
				this.AussaatSorte == null;
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			EnsureListsNotNull();
		}

		private void EnsureListsNotNull()
		{
			if (Schlaege == null)
				Schlaege = new List<SchlagReference>();

			if (Personen == null)
				Personen = new List<PersonReference>();

			if (Maschinen == null)
				Maschinen = new List<MaschineReference>();

			if (Mittel == null)
				Mittel = new List<MittelReference>();
		}
	}
}
