// Replacement of PerpetualEngine.Storage.SimpleStorage as far as this project calls it: named groups of
// key/value pairs, each group kept as one JSON file {key: value-as-string} in SimpleStorage.Folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PerpetualEngine.Storage;

public class SimpleStorage
{
	/// <summary>Folder of the group files; the host (or a test) sets it before the first EditGroup.</summary>
	public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "PerpetualEngine.Storage");

	static readonly object sync = new object();
	static readonly Dictionary<string, SimpleStorage> groups = new Dictionary<string, SimpleStorage>();

	readonly string path;
	readonly OrderedDictionary<string, string> values;

	SimpleStorage(string path)
	{
		this.path = path;
		values = File.Exists(path)
			? JsonConvert.DeserializeObject<OrderedDictionary<string, string>>(File.ReadAllText(path)) ?? new OrderedDictionary<string, string>()
			: new OrderedDictionary<string, string>();
	}

	/// <summary>The group of that name (null: the default group); all callers of one name share one instance.</summary>
	public static SimpleStorage EditGroup(string name)
	{
		var path = Path.Combine(Folder, (name ?? "default") + ".json");
		lock (sync)
		{
			if (!groups.TryGetValue(path, out var group))
				groups[path] = group = new SimpleStorage(path);
			return group;
		}
	}

	/// <summary>The stored text, or null if the key is absent.</summary>
	public string Get(string key) => Get<string>(key, null);

	public T Get<T>(string key) => Get(key, default(T));

	/// <summary>Strings come back as stored; other types are read from their JSON text.</summary>
	public T Get<T>(string key, T defaultValue)
	{
		string raw;
		lock (sync)
			if (!values.TryGetValue(key, out raw) || raw == null)
				return defaultValue;
		if (typeof(T) == typeof(string))
			return (T)(object)raw;
		return JsonConvert.DeserializeObject<T>(raw);
	}

	/// <summary>Strings are stored as they are, other values as JSON.</summary>
	public void Put<T>(string key, T value)
	{
		var raw = value is string s ? s : JsonConvert.SerializeObject(value);
		lock (sync)
		{
			values[key] = raw;
			Save();
		}
	}

	public bool HasKey(string key)
	{
		lock (sync)
			return values.ContainsKey(key);
	}

	public void Delete(string key)
	{
		lock (sync)
			if (values.Remove(key))
				Save();
	}

	public Task DeleteAsync(string key) => Task.Run(() => Delete(key));

	internal List<string> Keys
	{
		get { lock (sync) return values.Keys.ToList(); }
	}

	internal void DeleteAll()
	{
		lock (sync)
		{
			values.Clear();
			Save();
		}
	}

	// Written to a side file first, so a hard exit never leaves half a group file.
	void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		var temp = path + ".tmp";
		File.WriteAllText(temp, JsonConvert.SerializeObject(values));
		File.Move(temp, path, true);
	}
}
