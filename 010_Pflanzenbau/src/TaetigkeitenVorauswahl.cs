/*
 * Holds a named preselection of activity pages under an id, and Json.NET writes only the opted-in
 * Id.
 */
using BrabeTia.InputForm;


using Newtonsoft.Json;

using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    /// <summary>
    /// Gespeicherte Vorauswahl von Tätigkeit-Seiten
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TaetigkeitenVorauswahl : IIdentifiable
    {
        [JsonConstructor]
        public TaetigkeitenVorauswahl(string name, string id)
        {
            Name = name;
            Id = id;
        }
        [JsonProperty]
        public string Id { get; protected set; }

        /// <summary>
        /// It has no JsonProperty, so under OptIn it is not written out.
        /// </summary>
        public string Name { get; set; }
    }

    
}
