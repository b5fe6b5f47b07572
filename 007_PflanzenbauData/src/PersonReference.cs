/*
 * Points a documentation record at a person. The Id override reads and writes PersonId, and only
 * PersonId appears in JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class PersonReference : ResourceReference
    {
        [JsonIgnore]
        public override string Id { get { return PersonId; } set { PersonId = value; } }
        public string PersonId { get; set; }    // Old name of ID property, kept for compatibility
        public double? FlaecheInHa { get; set; }
        public double? Stunden { get; set; }
    }
}
