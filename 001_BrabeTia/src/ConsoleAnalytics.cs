using System;
using System.Collections.Generic;
using System.Linq;

namespace BrabeTia;

// Stand-in for an analytics service, used where the app sets none: approved events are written to the console.
public class ConsoleAnalytics : IAnalytics
{
    public bool IsApproved { get; set; }

    public void Init()
    { }

    public void LogEvent(string eventId, IDictionary<string, object> parameters)
    {
        if (IsApproved)
            Console.Error.WriteLine($"[Analytics] {eventId} " + string.Join(", ", (parameters ?? new Dictionary<string, object>()).Select(p => $"{p.Key}={p.Value}")));
    }

    public void LogEvent(string eventId, string parameterName, object parameterValue) =>
        LogEvent(eventId, new Dictionary<string, object> { [parameterName] = parameterValue });
}
