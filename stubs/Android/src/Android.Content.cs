// Stand-in for the Android API (Android.Content) as far as this project calls it; no Android platform runs here.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Net;

namespace Android.Content;

/// <summary>The host creates one and hands it to the app.</summary>
public class Context : Java.Lang.Object
{
	public const string ConnectivityService = "connectivity";

	readonly ConnectivityManager connectivity = new ConnectivityManager();

	public Resources Resources { get; } = new Resources();
	public AssetManager Assets { get; } = new AssetManager();
	public Intent LastIntent { get; private set; }
	/// <summary>The activity the last intent started, if it named one.</summary>
	public Activity LastActivity { get; private set; }

	/// <summary>Records the intent; an intent naming an activity class creates and starts it.</summary>
	public void StartActivity(Intent intent)
	{
		LastIntent = intent;
		if (intent.ActivityType == null || !typeof(Activity).IsAssignableFrom(intent.ActivityType))
			return;
		var activity = (Activity)Activator.CreateInstance(intent.ActivityType);
		activity.Intent = intent;
		activity.OnCreate(null);
		LastActivity = activity;
	}

	public object GetSystemService(string name) => name == ConnectivityService ? connectivity : null;
}

[Flags]
public enum ActivityFlags
{
	NewTask = 0x10000000
}

public class Intent : Java.Lang.Object
{
	public const string ActionView = "android.intent.action.VIEW";

	readonly Dictionary<string, string> extras = new();

	public Intent(string action, Android.Net.Uri uri)
	{
		Action = action;
		Data = uri;
	}

	public Intent(Context packageContext, Type type) => ActivityType = type;

	public string Action { get; }
	public Android.Net.Uri Data { get; }
	public Type ActivityType { get; }
	public ActivityFlags Flags { get; private set; }

	public Intent AddFlags(ActivityFlags flags)
	{
		Flags |= flags;
		return this;
	}

	public Intent PutExtra(string name, string value)
	{
		extras[name] = value;
		return this;
	}

	public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
}
