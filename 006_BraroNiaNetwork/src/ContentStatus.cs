using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BraroNia.Network
{
    /// <summary>
    /// Delivery state of one content for one target device, sent by name in JSON.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ContentStatus
    {
        Unknown,
        Queued,
        Downloaded,
        Processed,
        Rejected
    }
}
