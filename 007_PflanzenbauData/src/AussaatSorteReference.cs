/*
 * A reference from a documentation record to a seeded SorteId and FruchtId. MengeProHa is written
 * without rounding.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
  public class AussaatSorteReference
  {
    public string SorteId { get; set; }
    public string FruchtId { get; set; }
    public double MengeProHa { get; set; }
    public string EinheitId { get; set; }
  }
}
