using Android.App;

namespace BrabeTia;

/// The screen on Android, drawn in the app's main activity.
public class AndroidScreen : Screen
{
    public Activity MainActivity => SharedApp.CurrentActivity;
}
