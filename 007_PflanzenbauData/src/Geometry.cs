/*
 * A type string and coordinates nested three arrays deep, held in public fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Geometry
    {
        public string type;
        public double[][][] coordinates;
    }
}
