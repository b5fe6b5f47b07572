using System.Collections.Generic;
using ManagementBase.Data;

namespace ManagementBase
{
	/// <summary>
	/// Base of the field-record register a backend delivers (the app's subclass holds the cards).
	/// </summary>
	public class Kartei
	{
	}

	/// <summary>
	/// The master data in memory, the import-failure flag and the cache of master data created on
	/// the device.
	/// </summary>
	public static class ManagementDataStash
	{
		public static ManagementDataBase Data { get; set; }
		public static bool ImportError { get; set; }
		public static NewStammdatenCache NewStammdatenCache { get; set; }
	}

	public class DataRetriever
	{
		public static ManagementDataBase ManagementData => ManagementDataStash.Data;

		/// <summary>
		/// Fix-ups run on every new master data set (DataCenter) and on local inserts (the app).
		/// </summary>
		public static List<StammdatenExtension> Extensions { get; } = new List<StammdatenExtension>();
	}

	public abstract class StammdatenExtension
	{
		public virtual void OnNewStammdaten(ManagementDataBase data) { }
		public virtual void OnInsert(ManagementDataBase data) { }
	}

	/// <summary>
	/// Master data created on the device and not yet returned by the server. The DataCenter runs
	/// Apply, DeleteNotExistingRessources, RewriteIds and UpdateBuchungen on every new data set.
	/// </summary>
	public abstract class NewStammdatenCache
	{
		// The base holds no records of its own; subclasses merge theirs after calling base.
		public virtual void Apply(ManagementDataBase data) { }
		public virtual void RewriteIds() { }
		public abstract void DeleteNotExistingRessources(ManagementDataBase data);
		public abstract void UpdateBuchungen();
	}
}
