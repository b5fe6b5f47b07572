/*
 * Holds a point in degrees and derives from it the great-circle distance to another point and an
 * invariant text form.
 */
using System;
using System.Globalization;

namespace BrabeTia.Geo;

/// A point on the earth in degrees, latitude first.
public class Coordinate
{
    /// Mean earth radius in metres.
    public const double EarthRadius = 6371000;

    public double Latitude { get; }
    public double Longitude { get; }

    public Coordinate(double latitude, double longitude)
    {
        Latitude = latitude;
        Longitude = longitude;
    }

    /// Great-circle distance in metres (haversine).
    public double DistanceTo(Coordinate other)
    {
        double dLat = ToRadians(other.Latitude - Latitude);
        double dLon = ToRadians(other.Longitude - Longitude);
        // Haversine term: for one degree of latitude along a meridian, dLat is π/180 and dLon 0,
        // so a is sin²(π/360) and the result is 2·R·π/360 ≈ 111,195 m.
        double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
            + Math.Cos(ToRadians(Latitude)) * Math.Cos(ToRadians(other.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        // Min keeps rounding from pushing the root above 1, where Asin would return NaN.
        return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    internal static double ToRadians(double degrees) => degrees * Math.PI / 180;

    public override string ToString() =>
        Latitude.ToString("0.######", CultureInfo.InvariantCulture) + ", " + Longitude.ToString("0.######", CultureInfo.InvariantCulture);
}
