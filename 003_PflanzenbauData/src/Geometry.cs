/*
 * Holds a geometry type string and coordinates nested three arrays deep as public fields, which
 * Json.NET serializes like properties.
 */
namespace Pflanzenbau.Data
{
    public class Geometry
    {
		public string type;
		public double[][][] coordinates;
    }
}
