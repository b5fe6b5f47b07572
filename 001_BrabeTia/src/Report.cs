/*
 * Log entries go to IssueTracking.Write, tagged with their category name. The text is the sender
 * itself when it is a string, otherwise its type name, followed by ": " and the message when there
 * is one.
 */
using System;
using BrabeTia.IssueReporting;

namespace BrabeTia;

/// The app's log: every entry goes to the issue tracking.
public static class Report
{
    public static void BusinessLogic(object sender, string message) => Write(nameof(BusinessLogic), sender, message);

    public static void UIFlow(object sender, string message = null) => Write(nameof(UIFlow), sender, message);

    public static void NetworkCommunication(object sender, string message) => Write(nameof(NetworkCommunication), sender, message);

    /// <summary>
    /// The local time is appended to the message, e.g. "loaded at 14:03:07.250".
    /// </summary>
    public static void PerformanceTiming(object sender, string message) => Write(nameof(PerformanceTiming), sender, $"{message} at {DateTime.Now:HH:mm:ss.fff}");

    public static void Warning(string message, Exception exception = null) => IssueTracking.Write(nameof(Warning), message, exception);

    static void Write(string kind, object sender, string message) =>
        IssueTracking.Write(kind, (sender as string ?? sender?.GetType().Name) + (message == null ? "" : ": " + message));
}
