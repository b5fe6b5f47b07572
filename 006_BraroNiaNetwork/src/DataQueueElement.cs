using System;
using Newtonsoft.Json;

namespace BraroNia.Network {
    /// <summary>
    /// Value type: copies are independent, so changing a property on an element read from a
    /// collection or returned by a method leaves the stored element unchanged.
    /// </summary>
    public struct DataQueueElement {
        /// <summary>
        /// Id from the sending Peer.
        /// </summary>
        public Guid SenderId { get; set; }
        /// <summary>
        /// Id of the receiving Peer.
        /// </summary>
        public Guid ReceiverId { get; set; }
        /// <summary>
        /// Checksum (MD5).
        /// </summary>
        [JsonProperty(PropertyName = "md5")]
        public string ChecksumMD5 { get; set; }
        /// <summary>
        /// Id of the content ("application/object","CCLV/Tag","AIV").
        /// </summary>
        public string ContentId { get; set; }
        /// <summary>
        /// Id of the content item.
        /// </summary>
        public string Identifier { get; set; }
        /// <summary>
        /// ms-timestamp of creation time.
        /// </summary>
        public long Created { get; set; }
        /// <summary>
        /// value for the priority handling.
        /// </summary>
        public long Priority { get; set; }

        public override string ToString() {
            // Two spaces separate the type name from the JSON; the checksum appears under the key
            // "md5", other properties under their own names.
            return string.Format("{0}  {1}", GetType().Name, JsonConvert.SerializeObject(this));
        }
    }
}
