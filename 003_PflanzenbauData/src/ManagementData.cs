/*
 * Bundles a whole master-data set: farms, people, fields, field groups, crops, varieties, units,
 * the product and activity trees and machines, plus database identity and the current harvest
 * year. The constructor and the OnDeserialized hook both run EnsureListsNotNull, so after creation
 * or JSON reading these collections and both tree roots exist even when the JSON left them out.
 * IsEmpty then tells whether any of the data it checks is present.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ManagementBase.Data;

namespace Pflanzenbau.Data
{
	public class ManagementData : ManagementDataBase
	{
		public string DatabaseGUID;
		public string DatenbestandName;
		public int AktuellesErntejahr;

		public List<Betrieb> Betriebe;
		public List<Person> Personen;
		public List<Schlag> Schlaege;
		public List<SchlagGruppe> SchlagGruppen;
		public List<Frucht> Fruechte;
		public List<Sorte> Sorten;
		public List<Einheit> Einheiten;
		public MittelNode MittelHierarchy;
		public List<Maschine> Maschinen;
		public TaetigkeitNode TaetigkeitHierarchy;

		public MetaInformation MetaInformation;
		
		public ManagementData()
		{
			EnsureListsNotNull();
		}

        /// <summary>
        /// True only if farms, people, fields, crops, varieties, machines and the product tree are
        /// all empty; units, field groups and the activity tree are not checked. A fresh instance
        /// gives true, and adding one Frucht makes it false.
        /// </summary>
        public bool IsEmpty()
        {
            // The constructor always creates MittelHierarchy, so an empty root counts as none.
            return 
                (this.Betriebe == null || this.Betriebe.Count == 0) &&
                (this.Personen == null || this.Personen.Count == 0) &&
                (this.Schlaege == null || this.Schlaege.Count == 0) &&
                (this.Fruechte == null || this.Fruechte.Count == 0) &&
                (this.Sorten == null || this.Sorten.Count == 0) &&
                (this.MittelHierarchy == null || this.MittelHierarchy.SubNodes.Count == 0 && this.MittelHierarchy.Mittel.Count == 0) &&
                (this.Maschinen == null || this.Maschinen.Count == 0);
        }

		/// <summary>
		/// Json.NET calls this after filling the object, so members that were null or missing in
		/// the JSON get empty instances.
		/// </summary>
		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			EnsureListsNotNull();
		}

		/// <summary>
		/// Creates only what is null, so data already read is kept; SchlagGruppen is not touched
		/// here and can stay null.
		/// </summary>
		private void EnsureListsNotNull()
		{
			if (Betriebe == null) Betriebe = new List<Betrieb>();
			if (Personen == null) Personen = new List<Person>();
			if (Schlaege == null) Schlaege = new List<Schlag>();
			if (Fruechte == null) Fruechte = new List<Frucht>();
			if (Sorten == null) Sorten = new List<Sorte>();
			if (Einheiten == null) Einheiten = new List<Einheit>();
			if (MittelHierarchy == null) MittelHierarchy = new MittelNode();
			if (Maschinen == null) Maschinen = new List<Maschine>();
			if (TaetigkeitHierarchy == null) TaetigkeitHierarchy = new TaetigkeitNode();
		}
	}
}
