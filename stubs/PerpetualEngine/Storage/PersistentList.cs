// Replacement of PerpetualEngine.Storage.PersistentList<T> and IIdentifiable as far as this project calls them:
// a list of items kept by Id in a SimpleStorage group (one key per item, in list order).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PerpetualEngine.Storage;

public interface IIdentifiable
{
	string Id { get; }
}

public class PersistentList<T> : IEnumerable<T> where T : IIdentifiable
{
	// The declared type T is written with the item's own type where it differs, so subclasses read back as such.
	static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

	readonly SimpleStorage storage;
	readonly Func<T, string> serialize;
	readonly List<T> items;

	public PersistentList(string editGroup)
		: this(editGroup, v => JsonConvert.SerializeObject(v, typeof(T), settings), s => JsonConvert.DeserializeObject<T>(s, settings))
	{ }

	/// <summary>Loads the stored items; an entry that deserializes to null is left out.</summary>
	public PersistentList(string editGroup, Func<T, string> serialize, Func<string, T> deserialize)
	{
		storage = SimpleStorage.EditGroup(editGroup);
		this.serialize = serialize;
		items = storage.Keys.Select(k => deserialize(storage.Get(k))).Where(i => i != null).ToList();
	}

	/// <summary>Appends the item; an item whose Id is already stored replaces the stored one.</summary>
	public virtual void Add(T value)
	{
		lock (items)
		{
			var index = items.FindIndex(i => i.Id == value.Id);
			if (index < 0)
				items.Add(value);
			else
				items[index] = value;
			storage.Put(value.Id, serialize(value));
		}
	}

	/// <summary>Stores the new state of the item with the same Id (added if absent).</summary>
	public virtual void Update(T value) => Add(value);

	public virtual void Remove(string id)
	{
		lock (items)
		{
			items.RemoveAll(i => i.Id == id);
			storage.Delete(id);
		}
	}

	public bool Contains(string id)
	{
		lock (items)
			return items.Any(i => i.Id == id);
	}

	public virtual void Clear()
	{
		lock (items)
		{
			items.Clear();
			storage.DeleteAll();
		}
	}

	/// <summary>The items, newest first.</summary>
	public IEnumerable<T> Reverse()
	{
		lock (items)
			return Enumerable.Reverse(items.ToList());
	}

	public IEnumerator<T> GetEnumerator()
	{
		lock (items)
			return items.ToList().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
