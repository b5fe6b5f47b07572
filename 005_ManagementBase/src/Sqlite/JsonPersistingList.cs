/*
 * A persistent list whose items are stored as JSON text: each item is serialized with Json.NET
 * using the optional declared type and settings, and read back with the same settings.
 */
using System;
using Newtonsoft.Json;
using PerpetualEngine.Storage;

namespace ManagementBase.Sqlite
{
    /// <summary>
    /// List of any serializable objects that autostores. Parameters must have getters and setters.
    /// </summary>
    public class JsonPersistingList<T> : PersistentList<T> where T : IIdentifiable
    {
        public JsonPersistingList(string editGroup, JsonSerializerSettings settings = null,
            Type autoType = null)
            : base(editGroup, v => JsonConvert.SerializeObject(v, autoType, settings), str =>
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(str, settings);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"could not deserialize '{str}'");
                    Console.WriteLine($"{e.GetType()}: {e.Message}");
                    // Unreadable entries are logged to the console and come back as default(T),
                    // which is null for reference types, instead of throwing.
                    return default(T);
                }
            })
        { }
    }
}
