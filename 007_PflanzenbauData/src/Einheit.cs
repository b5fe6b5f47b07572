/*
 * A unit record whose Faktor is looked up by Id in a static table that the static constructor
 * fills once.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
  public class Einheit
  {
    /// <summary>
    /// Worked lookups: GetFaktor("MASS_DT") returns 100, and GetFaktor("MASS_KG") and
    /// GetFaktor("LIQUID_L") return 1.
    /// </summary>
    private static Dictionary<string, double> factors;

    public string Id { get; set; }
    public string Name { get; set; }
    public EinheitenArt Art { get; set; }
    public string BasisEinheit { get; set; }

    public static double GetFaktor(string unitId)
    {
        try
        {
            return factors[unitId];
        }
        catch (KeyNotFoundException)
        {
            return 0;
        }
    }

    [JsonIgnore]
    public double Faktor { get { return GetFaktor(Id); } }

    static Einheit()
    {
      // Add throws on a repeated key, which would make the static constructor and the whole type
      // fail, so each id may appear only once.
      var dict = new Dictionary<string, double>();

      dict.Add("MASS_G", 0.001);
      dict.Add("MASS_OUNCE", 0.028349523125);
      dict.Add("MASS_KG", 1);
      dict.Add("MASS_T", 1000);
      dict.Add("MASS_DT", 100);
      dict.Add("MASS_MG", 0.000001);
      dict.Add("MASS_LB", 0.453592);
      dict.Add("MASS_TON", 1016.0464211289);
      dict.Add("LIQUID_ML", 0.001);
      dict.Add("LIQUID_M3", 1000);      
      dict.Add("VOLUME_M3", 1000);
      dict.Add("LIQUID_CL", 0.01);
      dict.Add("LIQUID_DL", 0.1);
      dict.Add("LIQUID_L", 1);
      dict.Add("LIQUID_HL", 100);
      dict.Add("LIQUID_GAL", 4.5460900000018);
      dict.Add("LIQUID_PINT", 0.47318);
      dict.Add("QUANTITY_PIECE", 1);
      dict.Add("QUANTITY_GRAIN", 1);
      dict.Add("QUANTITYPERAREAL_PIECEPERQM", 1);
      dict.Add("QUANTITY_UNIT", 1);

      factors = dict;
    }
  }
}
