using System;

namespace BrabeTia;

/// App-wide events; the platform reports the app going to the foreground or background here.
public class MessageBusBase
{
    public static event Action OnEnterForeground;
    public static event Action OnEnterBackground;

    public static void RegisterToOnEnterForgroundAndFireIfAlreadyInForeground(Action handler)
    {
        OnEnterForeground += handler;
        if (SharedApp.IsInForeground)
            handler();
    }

    public static void EnterForeground()
    {
        SharedApp.IsInForeground = true;
        OnEnterForeground?.Invoke();
    }

    public static void EnterBackground()
    {
        SharedApp.IsInForeground = false;
        OnEnterBackground?.Invoke();
    }
}
