using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PerpetualEngine.Storage;

namespace ManagementBase.Backends
{
	/// <summary>
	/// A catalogue list kept in the storage group named by its id and replaced by each import.
	/// </summary>
	public class RessourceList<T>
	{
		const string ContentKey = "Content";
		protected SimpleStorage storage;
		List<T> content;

		public string Id { get; }

		public event Action<List<T>> Updated = delegate { };

		public RessourceList(string storageKey)
		{
			Id = storageKey;
			storage = SimpleStorage.EditGroup(storageKey);
		}

		public List<T> Content
		{
			get
			{
				lock (storage)
				{
					return content ?? (content = JsonConvert.DeserializeObject<List<T>>(storage.Get(ContentKey, "[]")));
				}
			}
			set
			{
				lock (storage)
				{
					storage.Put(ContentKey, JsonConvert.SerializeObject(value));
					content = value;
				}
				Updated(value);
			}
		}

		/// <summary>
		/// Takes a full JSON list of T.
		/// </summary>
		public virtual object Import(string json)
		{
			var list = JsonConvert.DeserializeObject<List<T>>(json);
			if (list == null) return ImporterResult.Error;
			Content = list;
			return ImporterResult.Success;
		}

		public virtual void Clear()
		{
			Content = new List<T>();
		}
	}
}
