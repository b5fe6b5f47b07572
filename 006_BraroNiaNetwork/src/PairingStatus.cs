using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BraroNia.Network
{
    /// <summary>
    /// Open: TAN issued, no partner yet. Requested: the partner joined. Committed: one side
    /// committed. Paired: both sides committed.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PairingStatus
    {
        Unknown,
        Open,
        Requested,
        Committed,
        Paired
    }
}
