using System;

namespace BrabeTia;

public static class Sound
{
    /// Stand-in for the device's beep: rings the console bell.
    public static void Beep() => Console.Error.WriteLine("\a[Sound] beep");
}
