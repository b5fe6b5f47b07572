using System;

namespace BrabeTia.Geo;

/// A map area: its centre and its size in metres. Changing the size keeps the centre.
public class Box
{
    /// Metres per degree of latitude.
    internal const double MetresPerDegree = Coordinate.EarthRadius * Math.PI / 180;

    public Coordinate Center { get; }
    public int Width { get; set; }
    public int Height { get; set; }

    public Box(Coordinate center, int width, int height)
    {
        Center = center;
        Width = width;
        Height = height;
    }

    public Box(Box other) : this(other.Center, other.Width, other.Height)
    { }

    /// The box spanning the given corners in degrees.
    public static Box FromBounds(double minLatitude, double minLongitude, double maxLatitude, double maxLongitude)
    {
        var center = new Coordinate((minLatitude + maxLatitude) / 2, (minLongitude + maxLongitude) / 2);
        var height = (maxLatitude - minLatitude) * MetresPerDegree;
        var width = (maxLongitude - minLongitude) * MetresPerDegree * Math.Cos(Coordinate.ToRadians(center.Latitude));
        return new Box(center, (int)Math.Ceiling(width), (int)Math.Ceiling(height));
    }

    public bool Contains(Coordinate c)
    {
        var halfHeight = Height / 2.0 / MetresPerDegree;
        var halfWidth = Width / 2.0 / (MetresPerDegree * Math.Cos(Coordinate.ToRadians(Center.Latitude)));
        return Math.Abs(c.Latitude - Center.Latitude) <= halfHeight && Math.Abs(c.Longitude - Center.Longitude) <= halfWidth;
    }
}
