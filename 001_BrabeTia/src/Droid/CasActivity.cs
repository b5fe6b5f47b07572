// The app's main Android activity: on start it asks for the runtime permissions one after the other.
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace BrabeTia.Droid;

public class CasActivity : Activity
{
	public PermissionManager PermissionManager { get; } = new PermissionManager();

	protected override void OnCreate(Bundle savedInstanceState)
	{
		base.OnCreate(savedInstanceState);
		PermissionManager.Add(new LocationPermissionRequest());
		PermissionManager.Add(new NotificationPermissionRequest());
		PermissionManager.Start(this);
	}

	public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		=> PermissionManager.OnRequestPermissionsResult(this, requestCode, permissions, grantResults);
}
