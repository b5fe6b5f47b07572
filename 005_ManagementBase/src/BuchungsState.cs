using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ManagementBase.Data;
using Newtonsoft.Json;
using PerpetualEngine.Storage;

namespace ManagementBase
{
	/// <summary>
	/// A booking kept on the device (open draft or planned booking) around its documentation data.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class BuchungsState
	{
		protected BuchungsState(object data, string id)
		{
			BaseData = data;
			Id = id;
		}

		public object BaseData { get; set; }

		[JsonProperty]
		public string Id { get; private set; }

		public abstract string Name { get; }
		public abstract string Summary { get; }
		public abstract bool IsIntact { get; }
		public virtual bool IsRunning => false;

		public DateTime Zeitpunkt => (BaseData as DokumentationBase)?.Zeitpunkt ?? default(DateTime);

		public abstract DokumentationsForm CreateEditForm();
	}

	public interface IBuchungsStore : IEnumerable<BuchungsState>
	{
		/// <summary>
		/// Adds the state, or replaces the stored one with the same Id.
		/// </summary>
		void Put(BuchungsState state);
		void Remove(string id);
	}

	/// <summary>
	/// Bookings persisted as one JSON list in the storage group storageKey; read back as T.
	/// </summary>
	public class BuchungsStore<T> : IBuchungsStore where T : BuchungsState
	{
		const string StatesKey = "states";
		readonly SimpleStorage storage;
		readonly List<BuchungsState> states;

		public BuchungsStore(string storageKey)
		{
			storage = SimpleStorage.EditGroup(storageKey);
			var json = storage.Get(StatesKey, (string)null);
			states = json == null
				? new List<BuchungsState>()
				: JsonConvert.DeserializeObject<List<T>>(json).Where(s => s != null).Cast<BuchungsState>().ToList();
		}

		public void Put(BuchungsState state)
		{
			lock (states)
			{
				var index = states.FindIndex(s => s.Id == state.Id);
				if (index >= 0)
					states[index] = state;
				else
					states.Add(state);
				Save();
			}
		}

		public void Remove(string id)
		{
			lock (states)
			{
				if (states.RemoveAll(s => s.Id == id) > 0)
					Save();
			}
		}

		void Save()
		{
			storage.Put(StatesKey, JsonConvert.SerializeObject(states));
		}

		public IEnumerator<BuchungsState> GetEnumerator()
		{
			lock (states)
			{
				return states.ToList().GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>
	/// Planned bookings (from the backend, the desktop link or the demo data) in their own store.
	/// </summary>
	public abstract class Planbucher
	{
		const int PersistenceVersion = 3;

		public IBuchungsStore PlannedDocumentations { get; private set; }

		public void Setup()
		{
			PlannedDocumentations = CreatePlannedDocumentations();
		}

		protected abstract void AddPlanbuchung(string json);

		protected abstract IBuchungsStore CreatePlannedDocumentations();

		/// <summary>
		/// Runs the stored-format migrations once; a store without a version counts as version 1.
		/// </summary>
		protected void HandleDifferentPersistenceVersions<T>(BuchungsStore<T> store) where T : BuchungsState
		{
			var persistence = SimpleStorage.EditGroup("persistenceVersion");
			if (persistence.Get("planbuchungen", 1) < PersistenceVersion)
				HandleVersionLower3(store);
			persistence.Put("planbuchungen", PersistenceVersion);
		}

		/// <summary>
		/// Migration of stores older than version 3; the base format needs no change.
		/// </summary>
		public virtual void HandleVersionLower3<T>(BuchungsStore<T> store) where T : BuchungsState
		{
		}

		protected virtual string[] DemoPlanbuchungen => new string[0];

		internal void AddDemoPlanbuchungen()
		{
			foreach (var json in DemoPlanbuchungen)
				AddPlanbuchung(json);
		}

		internal void Clear()
		{
			foreach (var state in PlannedDocumentations?.ToList() ?? new List<BuchungsState>())
				PlannedDocumentations.Remove(state.Id);
		}
	}
}
