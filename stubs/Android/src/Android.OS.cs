// Stand-in for the Android API (Android.OS) as far as this project calls it; no Android platform runs here.
using System;
using System.Collections.Generic;

namespace Android.OS;

public class Bundle : Java.Lang.Object
{
	readonly Dictionary<string, object> values = new();

	public void PutInt(string key, int value) => values[key] = value;
	public void PutDouble(string key, double value) => values[key] = value;
	public void PutString(string key, string value) => values[key] = value;
	public object Get(string key) => values.TryGetValue(key, out var value) ? value : null;
	public ICollection<string> KeySet() => values.Keys;
}

public static class Build
{
	public static class VERSION
	{
		/// <summary>The system release; the host may set it, by default the version of the OS it runs on.</summary>
		public static string Release { get; set; } = Environment.OSVersion.Version.ToString();
	}
}
