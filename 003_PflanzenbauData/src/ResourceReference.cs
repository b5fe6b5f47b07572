/*
 * Abstract base pairing an Id, which subclasses supply and Json.NET leaves out of serialization,
 * with an optional Leistungseinheit and nullable Leistungswert.
 */
using System;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
    public abstract class ResourceReference
    {
        [JsonIgnore]
        public abstract string Id { get; set; }
        public Einheit Leistungseinheit { get; set; }
        public Double? Leistungswert { get; set; }
    }
}
