/*
 * Opens a URL by starting an Android view intent from a stored context, so SetContext must run
 * before Open.
 */
using Android.Content;
using Android.Net;

namespace BrabeTia;

public static class UrlOpener
{
    static Context context;
    public static void SetContext(Context context) => UrlOpener.context = context;

    static void OpenOnPlatform(string url)
    {
        var intent = new Intent(Intent.ActionView, Uri.Parse(url));
        context.StartActivity(intent);
    }

    public static void Open(string url) => OpenOnPlatform(url);
}
