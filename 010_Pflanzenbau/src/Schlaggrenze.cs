/*
 * Wraps a field boundary polygon built from nested coordinate arrays, with an optional explicit
 * center and an enlarged box for showing the field on a map.
 */
using System.Linq;
using BrabeTia.Geo;

using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace Pflanzenbau
{
    public class Schlaggrenze
    {
        public Polygon Polygon;
        private Coordinate center;
        
        /// <summary>
        /// Private, so instances come only from Create.
        /// </summary>
        private Schlaggrenze()
        {
        }

        public static Schlaggrenze Create(double[][][] coordinates)
        {
            var schlaggrenze = new Schlaggrenze();
            // Each inner array is one ring, and each point uses only its first two values. Extra
            // values are ignored, and a point with fewer than two values throws.
            var polygons = (from poly in coordinates
                            select (from p in poly
                                    select new Coordinate(p[0], p[1])).ToList()).ToArray();
            schlaggrenze.Polygon = new Polygon(polygons);
            return schlaggrenze;
        }

        public Coordinate Center {
            get
            {
                // Without an explicitly set center, the bounding box center is used; setting null
                // restores that fallback.
                return center ?? Polygon.BoundingBox.Center;
            }
            set
            {
                center = value;
            }
        }

        public Box MapBox
        {
            get
            {
                var mapBox = new Box(Polygon.BoundingBox);
                // Scales each side by 1.6 and truncates the result to int, so a width of 101
                // becomes 161. The checked cast makes an overflowing result throw
                // OverflowException instead of wrapping.
                mapBox.Width = checked((int)(mapBox.Width * 1.6));
                mapBox.Height = checked((int)(mapBox.Height * 1.6));
                return mapBox;
            }
        }
    }
}
