// Stand-in for Google Maps for Android (Android.Gms.Maps, Android.Gms.Maps.Model) as far as this project calls it;
// no Android platform runs here and no map is drawn: the map keeps the overlays added to it.
using System.Collections.Generic;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	public class GoogleMap : Java.Lang.Object
	{
		public List<GroundOverlay> GroundOverlays { get; } = new();

		/// <summary>
		/// Unlike Maps, this adds options lacking an image or position.
		/// </summary>
		public GroundOverlay AddGroundOverlay(GroundOverlayOptions options)
		{
			var overlay = new GroundOverlay(this, options);
			GroundOverlays.Add(overlay);
			return overlay;
		}
	}

	public class SupportMapFragment : Java.Lang.Object
	{
		public Android.App.Activity Activity { get; set; }
	}
}

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public readonly double Latitude, Longitude;

		public LatLng(double latitude, double longitude)
		{
			// Kept as given, unlike Maps, whose LatLng clamps latitude and wraps longitude.
			Latitude = latitude;
			Longitude = longitude;
		}
	}

	public class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor(string path) => Path = path;

		public string Path { get; }
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromPath(string absolutePath) => new BitmapDescriptor(absolutePath);
	}

	public class GroundOverlayOptions : Java.Lang.Object
	{
		public LatLng Location { get; private set; }
		public float Width { get; private set; }
		public float Height { get; private set; }
		public BitmapDescriptor Image { get; private set; }

		public GroundOverlayOptions Position(LatLng location, float width, float height)
		{
			Location = location;
			Width = width;
			Height = height;
			return this;
		}

		public GroundOverlayOptions InvokeImage(BitmapDescriptor image)
		{
			Image = image;
			return this;
		}
	}

	public class GroundOverlay : Java.Lang.Object
	{
		readonly GoogleMap map;

		internal GroundOverlay(GoogleMap map, GroundOverlayOptions options)
		{
			this.map = map;
			Options = options;
		}

		public GroundOverlayOptions Options { get; }
		public float Transparency { get; set; }
		public bool Visible { get; set; } = true;

		public void Remove() => map.GroundOverlays.Remove(this);
	}
}
