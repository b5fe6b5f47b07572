/*
 * Immutable analytics event of category, action and optional name; DummyEvent returns a new
 * empty-string instance on each access.
 */
namespace BrabeTia;

public class AnalyticsEvent
{
    public static AnalyticsEvent DummyEvent => new ("", "", "");

    public readonly string Category;
    public readonly string Action;
    public readonly string Name;

    public AnalyticsEvent(string category, string action, string name = null)
    {
        Category = category;
        Action = action;
        Name = name;
    }
}
