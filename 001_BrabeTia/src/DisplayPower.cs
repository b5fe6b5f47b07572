/*
 * Keeps the current activity's screen on while at least one object holds a keep-awake
 * registration, and clears the flag once none remain.
 */
using Android.Views;
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia;

public class DisplayPower
{
    /// <summary>
    /// A set, so registering the same object twice counts once and a single release frees it.
    /// </summary>
    HashSet<object> registeredObjects = new HashSet<object>();

    public DisplayPower() => HandleLifeCycle();

    void HandleLifeCycle()
    {
        // Flags live on one activity's window, so each activity change reapplies them.
        SharedApp.CurrentActivityChanged += () =>
        {
            if (!registeredObjects.Any()) DoNotKeepAwake();
            else KeepAwake();
        };
    }

    public void KeepAwakeFor(object obj)
    {
        registeredObjects.Add(obj);
        KeepAwake();
    }

    public void DoNotKeepAwakeFor(object obj)
    {
        registeredObjects.Remove(obj);

        if (!registeredObjects.Any())
            DoNotKeepAwake();
    }

    void KeepAwake() => SharedApp.CurrentActivity?.Window
        .SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

    void DoNotKeepAwake() => SharedApp.CurrentActivity?.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
}
