using Newtonsoft.Json;
using Pflanzenbau.Data.Interfaces;

namespace Pflanzenbau.Data
{
    /// <summary>
    /// Product used in a work record; Id is an alias of MittelId and is not serialized.
    /// </summary>
    public class MittelReference : IIdentifiable
    {
        [JsonIgnore]
        public string Id { get { return MittelId; } set { MittelId = value; } }
        public string MittelId { get; set; }    // Old name of ID property, kept for compatibility

        public double MengeProHa { get; set; }
        public string EinheitId {get; set; }

        /// <summary>
        /// Device element identifier used in the ISO 11783 machine descriptions and ISO11783TaskAssignments, injected upon loading
        /// </summary>
        public string MaschineUUID { get; set; }
        
        /// <summary>
        /// The associated data dictionary identifier number, injected upon loading
        /// </summary>
        public ushort IsoDDI { get; set; }

        /// <summary>
        /// The associated product of a certain machine, injected upon loading
        /// </summary>
        public int IsoWert { get; set; }
    }
}
