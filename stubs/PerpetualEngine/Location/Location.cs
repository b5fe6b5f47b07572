// Replacement of PerpetualEngine.Location.Location (a geographic position) as far as this project calls it.
namespace PerpetualEngine.Location;

public class Location
{
	public Location(double latitude, double longitude)
	{
		Latitude = latitude;
		Longitude = longitude;
	}

	public double Latitude { get; }
	public double Longitude { get; }
}
