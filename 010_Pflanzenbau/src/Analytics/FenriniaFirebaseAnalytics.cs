/*
 * Sends analytics events to Firebase on Android, but only after the user has opted in. The opt-in
 * flag is stored in the "firebase" storage group and mirrored into Firebase's collection switch.
 * Init pushes the stored flag to Firebase, and setting IsApproved updates both. LogEvent tags
 * every event with a "modus" parameter, then converts the parameters into a Bundle for Firebase.
 */
using System.Collections.Generic;
using Android.OS;
using BrabeTia;
using Firebase.Analytics;
using PerpetualEngine.Storage;
using Pflanzenbau.Backend;

namespace Pflanzenbau.Analytics
{
    public class FenriniaFirebaseAnalytics : IAnalytics
    {
        private readonly SimpleStorage storage;

        private const string optInKey = "opt_in";

        public FenriniaFirebaseAnalytics()
        {
            storage = SimpleStorage.EditGroup("firebase");
        }

        public void Init()
        {
            PlatformSpecificSetOptIn(IsApproved);
        }

        public bool IsApproved 
        { 
            get => storage.Get<bool>(optInKey); 
            set {
                // Firebase and storage are both updated so the collection switch and the persisted
                // choice stay in step.
                PlatformSpecificSetOptIn(value);
                storage.Put(optInKey, value);
            }
        }

        public void LogEvent(string eventId, IDictionary<string, object> parameters)
        {
            // Without opt-in the event is dropped before any parameters are built.
            if (!IsApproved) return;

            if (parameters == null)
            {
                // A dictionary is needed so "modus" can be added; a caller's non-null dictionary
                // is modified in place.
                parameters = new Dictionary<string, object>();
            }

            string usageType = "demo";
            // Any other backend counts as demo; only the FenriNia backend is split into test and
            // live users.
            if (SharedPflanzenbauApp.Instance.DataCenter.ActiveBackend is FenriNiaPflanzenbauBackend)
            {
                usageType = SharedPflanzenbauApp.Instance.IsTestUser() ? "test" : "live";
            }
            // This overwrites any "modus" value the caller passed.
            parameters["modus"] = usageType;

            PlatformSpecificLogEvent(eventId, parameters);
        }

        public void LogEvent(string eventId, string parameterName, object parameterValue)
        {
            LogEvent(eventId, new Dictionary<string, object> { { parameterName, parameterValue } });
        }

        private void PlatformSpecificLogEvent(string eventId, IDictionary<string, object> parameters)
        {
            var fireBaseAnalytics = FirebaseAnalytics.GetInstance(SharedApp.Context);
            // If no instance is available, the event is lost and only a warning is reported.
            if(fireBaseAnalytics == null)
            {
                Report.Warning($"FenriniaFirebaseAnalytics: 'fireBaseAnalytics' is null for eventId '{eventId}. 'BrabeTia.SharedApp.Context' was null? {SharedApp.Context == null}'");
                return;
            }

            if (parameters == null)
            {
                fireBaseAnalytics.LogEvent(eventId, null);
                return;
            }

            Bundle bundle = new Bundle();

            foreach (KeyValuePair<string, object> item in parameters)
            {
                // Each type maps to a Bundle type: true becomes 1 and false becomes 0; int and
                // double keep their type; anything else becomes its string, and a null value is
                // stored as a null string.
                if (item.Value is bool)
                {
                    bundle.PutInt(item.Key, (bool)item.Value ? 1 : 0);
                }
                else if (item.Value is int)
                {
                    bundle.PutInt(item.Key, (int)item.Value);
                }
                else if (item.Value is double)
                {
                    bundle.PutDouble(item.Key, (double)item.Value);
                }
                else
                {
                    bundle.PutString(item.Key, item.Value?.ToString());
                }
            }

            fireBaseAnalytics.LogEvent(eventId, bundle);
        }

        private void PlatformSpecificSetOptIn(bool value)
        {
            FirebaseAnalytics.GetInstance(SharedApp.Context).SetAnalyticsCollectionEnabled(value);
        }
    }
}
