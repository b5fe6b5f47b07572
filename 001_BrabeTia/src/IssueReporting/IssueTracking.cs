using System;

namespace BrabeTia.IssueReporting;

// Stand-in for the crash and issue reporting service: reports are written to the console, nothing is sent.
public class IssueTracking
{
    public static IssueTracking Current { get; private set; }

    /// The user's choice whether reports may be sent.
    public bool Enabled { get; set; }

    public IssueTracking(bool enabled)
    {
        Enabled = enabled;
        Current = this;
    }

    internal static void Write(string kind, string text, Exception exception = null)
    {
        if (Current?.Enabled == false)
            return;
        Console.Error.WriteLine($"[{kind}] {text}" + (exception == null ? "" : $" ({exception.GetType().Name}: {exception.Message})"));
    }
}
