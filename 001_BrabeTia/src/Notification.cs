using System;
using System.Collections.Generic;
using Android.App;

namespace BrabeTia;

/// Local notifications. The shown ones are kept in Shown and printed; the host opens one with Open.
public static class Notification
{
    public record ShownNotification(string Text, string DeepLink);

    public static List<ShownNotification> Shown { get; } = new List<ShownNotification>();

    /// Stand-in for the device permission to post notifications; a request grants it.
    public static bool PermissionGranted { get; set; }

    /// With replace, a notification with the same text is replaced instead of added again.
    public static void Schedule(string text, bool replace = false, string deepLink = null)
    {
        if (!PermissionGranted)
        {
            Report.UIFlow(nameof(Notification), "not permitted: " + text);
            return;
        }
        if (replace)
            Clear(text);
        Shown.Add(new ShownNotification(text, deepLink));
        Console.WriteLine($"[Notification] {text}");
    }

    public static void Clear(string text) => Shown.RemoveAll(n => n.Text == text);

    /// The user taps a notification: it goes away and its deep link is followed.
    public static void Open(ShownNotification notification)
    {
        Shown.Remove(notification);
        if (notification.DeepLink != null)
            DeepLinkConsumer.Consume(notification.DeepLink);
    }

    public static bool CheckSelfPermission(Activity activity) => PermissionGranted;

    public static void RequestPermission(Activity activity, int requestCode)
    {
        PermissionGranted = true;
        Console.WriteLine("[Permission] notifications granted");
        // The platform answers the request on the activity, as Android does.
        activity.OnRequestPermissionsResult(requestCode, new string[0], new[] { Android.Content.PM.Permission.Granted });
    }
}
