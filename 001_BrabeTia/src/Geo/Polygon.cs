/*
 * Holds an area as coordinate rings: the bounding box spans the extreme latitudes and longitudes
 * of all points, and membership flips once per crossed edge of any ring, so a point in a hole
 * counts as outside.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia.Geo;

/// An area bounded by rings of coordinates; further rings cut holes (even-odd rule).
public class Polygon
{
    readonly List<Coordinate>[] rings;

    public Polygon(List<Coordinate>[] rings) => this.rings = rings;

    public Box BoundingBox
    {
        get
        {
            var points = rings.SelectMany(r => r).ToList();
            return Box.FromBounds(points.Min(p => p.Latitude), points.Min(p => p.Longitude),
                points.Max(p => p.Latitude), points.Max(p => p.Longitude));
        }
    }

    /// Ray casting along the longitude axis over every ring.
    public bool Contains(Coordinate c)
    {
        bool inside = false;
        foreach (var ring in rings)
        {
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                Coordinate a = ring[i], b = ring[j];
                // Only edges straddling c's latitude count, so the divisor is never zero; the flip
                // happens where the edge crosses east of c.
                if ((a.Latitude > c.Latitude) != (b.Latitude > c.Latitude)
                    && c.Longitude < (b.Longitude - a.Longitude) * (c.Latitude - a.Latitude) / (b.Latitude - a.Latitude) + a.Longitude)
                    inside = !inside;
            }
        }
        return inside;
    }
}
