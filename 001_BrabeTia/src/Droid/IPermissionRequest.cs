/*
 * One runtime permission step: check whether it is granted, request it with a code, and handle the
 * result.
 */
using Android.Content.PM;
using Android.App;

namespace BrabeTia.Droid;

public interface IPermissionRequest
{
    bool CheckSelfPermission(Activity context);

    void RequestPermission(Activity context, int id);

    void CheckPermissionResult(Permission[] grantResults);
}
