/*
 * Abstract data root holding a creation timestamp, a list of Betrieb records and a list of
 * strings, with both lists made non-null on construction.
 */
using System;
using System.Collections.Generic;

namespace ManagementBase.Data
{
	public abstract class ManagementDataBase
	{
		public DateTime ErstelltAm
		{ get; set; }

		public List<Betrieb> Betriebe
		{ get; set; }

		public List<String> Features;


		protected ManagementDataBase()
		{
			EnsureListsNotNull();
		}

		/// <summary>
		/// The setters are public, so a list can still be set to null later; this check runs only
		/// from the constructor.
		/// </summary>
		void EnsureListsNotNull()
		{
			if (Betriebe == null) Betriebe = new List<Betrieb>();
			if (Features == null) Features = new List<String>();
		}
	}

	public class Betrieb
	{
		public Int32 Id { get; set; }
		public String Name { get; set; }
	}
}
