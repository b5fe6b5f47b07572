/*
 * Abstract base for resources that carry an Id, an optional Leistungswert and its Einheit.
 */
using Newtonsoft.Json;
using Pflanzenbau.Data.Interfaces;

namespace Pflanzenbau.Data
{
    public abstract class ResourceReference : IIdentifiable
    {
        [JsonIgnore]
        public abstract string Id { get; set; }

        public Einheit Leistungseinheit { get; set; }

        public double? Leistungswert { get; set; }
    }
}
