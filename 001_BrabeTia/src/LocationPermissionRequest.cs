/*
 * Plugs location permission into the sequential permission flow by passing the check and request
 * to LocationManager; the result is ignored.
 */
using Android.App;
using Android.Content.PM;

namespace BrabeTia;

public class LocationPermissionRequest : Droid.IPermissionRequest
{
    public void CheckPermissionResult(Permission[] grantResults)
    { }

    public bool CheckSelfPermission(Activity context) => LocationManager.CheckSelfPermissionForLocation(context);

    public void RequestPermission(Activity context, int id) => LocationManager.RequestPermission(context, id);
}
