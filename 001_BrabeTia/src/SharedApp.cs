using System;
using System.Reflection;
using Android.App;
using Android.Content;

namespace BrabeTia;

/// Base of the app class and hub of what the whole app shares. The platform sets Context and CurrentActivity.
public class SharedApp
{
    public static event Action CurrentActivityChanged;

    public static Screen Screen { get; } = new AndroidScreen();

    public static Context Context { get; set; }

    public static IAnalytics Analytics { get; set; } = new ConsoleAnalytics();

    public static string Version { get; set; } = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0";

    public static bool IsTablet { get; set; }

    public static bool IsInForeground { get; internal set; }

    static Activity currentActivity;
    public static Activity CurrentActivity
    {
        get => currentActivity;
        set
        {
            currentActivity = value;
            CurrentActivityChanged?.Invoke();
        }
    }

    public bool UseLocationManager { get; set; }

    /// Location updates are started on the UI thread, as the platform requires.
    protected async void StartLocationServiceAsync() => await UIThread.Run(LocationManager.Start);
}
