using System;
using Android.App;
using BrabeTia.Geo;

namespace BrabeTia;

/// The device position. The platform feeds positions with SetPosition; they are taken while the manager runs.
public static class LocationManager
{
    static Coordinate devicePosition;

    /// Whether the device's location service is switched on.
    public static bool ServiceEnabled { get; set; } = true;

    /// Stand-in for the device permission to use the location; a request grants it.
    public static bool PermissionGranted { get; set; }

    public static bool IsRunning { get; private set; }

    public static Coordinate LastPosition { get; private set; }

    public static PerpetualEngine.Location.Location LastLocation =>
        LastPosition == null ? null : new PerpetualEngine.Location.Location(LastPosition.Latitude, LastPosition.Longitude);

    public static event Action<Coordinate> OnPositionChanged;

    public static bool IsLocationEnabled() => ServiceEnabled && PermissionGranted;

    public static bool CheckSelfPermissionForLocation(Activity activity) => PermissionGranted;

    public static void RequestPermission(Activity activity, int requestCode)
    {
        PermissionGranted = true;
        Console.WriteLine("[Permission] location granted");
        // The platform answers the request on the activity, as Android does.
        activity.OnRequestPermissionsResult(requestCode, new string[0], new[] { Android.Content.PM.Permission.Granted });
    }

    /// Starts taking positions; the device's current one, if any, is taken at once.
    public static void Start()
    {
        if (!IsLocationEnabled())
        {
            Report.UIFlow(nameof(LocationManager), "location is off or not permitted");
            return;
        }
        IsRunning = true;
        if (devicePosition != null)
            Take(devicePosition);
    }

    public static void Stop() => IsRunning = false;

    public static void SetPosition(double latitude, double longitude)
    {
        devicePosition = new Coordinate(latitude, longitude);
        if (IsRunning)
            Take(devicePosition);
    }

    static void Take(Coordinate position)
    {
        LastPosition = position;
        OnPositionChanged?.Invoke(position);
    }
}
