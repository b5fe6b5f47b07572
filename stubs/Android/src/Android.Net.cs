// Stand-in for the Android API (Android.Net) as far as this project calls it; no Android platform runs here.
using System.Net.NetworkInformation;

namespace Android.Net;

public class Uri : Java.Lang.Object
{
	readonly string text;

	Uri(string text) => this.text = text;

	public static Uri Parse(string uriString) => new Uri(uriString);

	public override string ToString() => text;
}

/// <summary>Reports the network state of the machine it runs on.</summary>
public class ConnectivityManager : Java.Lang.Object
{
	public NetworkInfo ActiveNetworkInfo => NetworkInterface.GetIsNetworkAvailable() ? new NetworkInfo() : null;
}

public class NetworkInfo : Java.Lang.Object
{
	public bool IsConnected => true;
}
