/*
 * Base state for a Pflanzenbau booking. It stores a PflanzenbauDokumentation as the base class's
 * BaseData and exposes it typed as Data. Name and a multi-line Summary are derived by looking up
 * the document's ids in DataRetriever. Because of the OptIn setting, only members marked
 * JsonProperty are serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrabeTia;
using Newtonsoft.Json;
using Pflanzenbau.Data;
using ManagementBase;
using ManagementBase.Data;
using TinyIoC;
using PerpetualEngine;

using AppTranslate = BrabeTia.Translate;
using static System.FormattableString;

namespace Pflanzenbau
{
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class PflanzenbauBuchungsState : BuchungsState
	{
		protected PflanzenbauBuchungsState(PflanzenbauDokumentation data, string id) : base(data, id)
		{
			this.Data = data;
		}

        [JsonProperty]
		public PflanzenbauDokumentation Data
		{
            // This is a hard cast, so a BaseData of another type throws InvalidCastException.
            get => (PflanzenbauDokumentation)BaseData;
			set => BaseData = value;
		}

        [JsonProperty] public FillAssistState FillAssistState { get; set; }

        #region Überschriebene Felder

        /// <summary>
        /// An activity id that no longer resolves gives the name of TaskManagement.UnknownActivity.
        /// </summary>
        public override string Name => DataRetriever.GetTätigkeit(Data.TaetigkeitId).Name;

        public override string Summary
		{
			get
			{
				var list = new List<string>();

				//Schläge
				var schlaege = Data.Schlaege.Select(s => DataRetriever.GetSchlag(s.SchlagId)).Where(s => s != null).Select(s => s.GetBezeichnung());
				if (schlaege.Any())
					list.Add(Translate.Schläge + ": " + string.Join(", ", schlaege));
				else
					list.Add(Translate.NochKeineSchlägeAusgewählt);

				//Mittel
				var mittel = Data.Mittel.Select(m => DataRetriever.GetMittel(m.MittelId, null)).Where(m => m != null).Select(m => m.Name);
				if (mittel.Any())
					list.Add(Translate.Mittel + ": " + string.Join(", ", mittel));
				//Maschinen
				var maschinen = Data.Maschinen.Select(m => DataRetriever.GetMaschine(m.MaschineId)).Where(m => m != null).Select(m => m.Name);
				if (maschinen.Any())
					list.Add(Translate.Maschinen + ": " + string.Join(", ", maschinen));

				// Ellipsis caps each line at 56 on tablets or 36 otherwise, before the lines are
				// joined with newlines.
				return string.Join("\n", list.Select(s => s.Ellipsis(SharedApp.IsTablet ? 56 : 36)));
			}
		}

		public override bool IsIntact => true;

        #endregion
    }
}
