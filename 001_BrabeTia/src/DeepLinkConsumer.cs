/*
 * Routes an incoming deep link into the app's screens: only the planned documentations link is
 * handled, and any other link is ignored.
 */
using BrabeTia.InputForm;
using System;
using System.Threading.Tasks;

namespace BrabeTia;

public class DeepLinkConsumer
{
    /// Name of the root form that lists the planned documentations; the app sets it.
    public static string PlannedTab;

    public static void Consume(string deepLink)
    {
        if (deepLink == "planned_documentations")
        {
            SwitchToPlannedTab();
        }
    }

    /// <summary>
    /// Async void, so Consume returns at once; it polls every 100 ms until a root form exists, then
    /// switches tabs and logs the click.
    /// </summary>
    static async void SwitchToPlannedTab()
    {
        while (SharedApp.Screen.Form is null)
        {
            Console.WriteLine("waiting for Screen.Form to be != null");
            await Task.Delay(100);
        }
        SharedApp.Screen.SwitchTo(PlannedTab, animate: true);
        (SharedApp.Screen.Form as SegmentForm)?.SwitchToIndex(1);
        SharedApp.Analytics.LogEvent("notification_clicked", "planned", true);
    }
}
