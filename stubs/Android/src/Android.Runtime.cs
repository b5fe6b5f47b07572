// Stand-in for the Android runtime (Android.Runtime) as far as this project calls it; no Android platform runs here.
using System;

namespace Android.Runtime;

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
public sealed class GeneratedEnumAttribute : Attribute
{
}

public static class ResourceIdManager
{
	/// <summary>
	/// On Android this merges library resource ids into the app's; here every id is fixed at
	/// compile time, so there is nothing to update.
	/// </summary>
	public static void UpdateIdValues() { }
}
