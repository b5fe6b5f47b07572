// Stand-in for Firebase analytics (Firebase.Analytics.FirebaseAnalytics) as far as this project calls it:
// nothing is sent anywhere; logged events are kept in LoggedEvents for the host or a test to read.
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics;

public class FirebaseAnalytics
{
	static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

	/// <summary>One instance per process, as on the device.</summary>
	public static FirebaseAnalytics GetInstance(Context context) => instance;

	public bool CollectionEnabled { get; private set; }

	/// <summary>The events logged while collection was enabled: name and parameters (null if none).</summary>
	public List<(string Name, Bundle Parameters)> LoggedEvents { get; } = new List<(string, Bundle)>();

	public void SetAnalyticsCollectionEnabled(bool enabled) => CollectionEnabled = enabled;

	public void LogEvent(string name, Bundle parameters)
	{
		if (!CollectionEnabled) return;
		lock (LoggedEvents)
			LoggedEvents.Add((name, parameters));
	}
}
