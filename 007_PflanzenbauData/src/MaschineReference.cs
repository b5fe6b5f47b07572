using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
  /// <summary>
  /// Machine used in a work record; Id maps to MaschineId, so the JSON keeps the MaschineId name.
  /// </summary>
  public class MaschineReference : ResourceReference
  {
    [JsonIgnore]
    public override string Id { get { return MaschineId; } set { MaschineId = value; } }
    public string MaschineId { get; set; }    // Old name of ID property, kept for compatibility
    public double? FlaecheInHa { get; set; }
    public double? Stunden { get; set; }

    /// <summary>
    /// Required for association of ISO11783TaskAssignment
    /// </summary>
    public string SerialNumber { get; set; }

    /// <summary>
    /// Device element identifier used in the ISO 11783 machine description and ISO11783TaskAssignments, involved in PENDING days, optional for other days
    /// </summary>
    public string MaschineUUID { get; set; }

    /// <summary>
    /// The complete mapping of a machine reference (device) to its device elements, involved in PENDING days, optional for other days
    /// </summary>
    public List<IsoMachineElement> IsoMachineElements { get; set; }

    /// <summary>
    /// Used to identify machine devices referenced by ISO11783TaskAssignments if SerialNumber is absent
    /// </summary>
    public string IsoClientNAME { get; set; }

    /// <summary>
    /// Used to disambiguate machines sharing the same ISOClientNAME
    /// </summary>
    public string IsoStructureLabel { get; set; }

    /// <summary>
    /// Used to disambiguate machines sharing the same ISOClientNAME
    /// </summary>
    public string IsoMachineDescription { get; set; }
  }
}
