/*
 * Abstract base for a FenriNia backend: it holds the update scheduler, an optional factory for an
 * extra updater, and abstract hooks for authorization, the user name and creating downloaders.
 */
using System;

namespace ManagementBase.Backends
{
    public abstract class FenriNiaBackend : Backend
    {
        public FenriNiaUpdateScheduler UpdateScheduler { get; protected set; }

        public Func<FenriNiaUpdater> CreateAdditionalUpdater;

        public abstract string Username { get; } 

        public abstract void Authorize (string username, string password);

        public abstract FenriNiaDownloader CreateDownloader (string url, string urlSuffixForUpdate);

        public string UserAgent 
        {
			get 
			{
				var android = "Android/" + Android.OS.Build.VERSION.Release;
				// The user agent joins the subclass prefix, the app version and the Android
				// release, for example prefix "X", version 1.2 and release 11 give "X/1.2
				// Android/11".
				return UserAgentPrefix + "/" + BrabeTia.SharedApp.Version + " " + android;
			}
        }

        public abstract string UserAgentPrefix { get; }
    }
}
