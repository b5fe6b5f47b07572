// Stand-in for the Android API (Android.Content.PM) as far as this project calls it; no Android platform runs here.
namespace Android.Content.PM;

public enum Permission
{
	Denied = -1,
	Granted = 0
}
