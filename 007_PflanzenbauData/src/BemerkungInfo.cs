/*
 * A remark entry that adds a Taetigkeit and a Text to the Datum and HarvestYear of Info.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
  public class BemerkungInfo : Info
  {
    public BemerkungInfo()
    {
    }

    public string Taetigkeit { get; set; }
    public string Text { get; set; }
  }
}
