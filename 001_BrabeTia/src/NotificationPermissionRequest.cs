/*
 * Notification permission step for the sequential permission flow; the check and request go to
 * Notification, and the result is ignored.
 */
using Android.App;
using Android.Content.PM;

namespace BrabeTia;

public class NotificationPermissionRequest : Droid.IPermissionRequest
{
    public void CheckPermissionResult(Permission[] grantResults)
    { }

    public bool CheckSelfPermission(Activity context) => Notification.CheckSelfPermission(context);

    public void RequestPermission(Activity context, int id) => Notification.RequestPermission(context, id);
}
