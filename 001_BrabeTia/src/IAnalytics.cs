using System.Collections.Generic;

namespace BrabeTia;

public interface IAnalytics
{
    bool IsApproved { get; set; }

    void Init();

    void LogEvent(string eventId, IDictionary<string, object> parameters);

    void LogEvent(string eventId, string parameterName, object parameterValue);

    /// An event of AnalyticsEvent's shape, logged as the category with the action as parameter.
    void TrackEvent(string category, string action) => LogEvent(category, "action", action);
}
