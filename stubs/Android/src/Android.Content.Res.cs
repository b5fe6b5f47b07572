// Stand-in for the Android API (Android.Content.Res) as far as this project calls it; no Android platform runs here.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;

namespace Android.Content.Res;

public class Resources : Java.Lang.Object
{
	/// <summary>Colour resources by id, as the host sets them.</summary>
	public Dictionary<int, Color> Colors { get; } = new();

	public Color GetColor(int id) =>
		Colors.TryGetValue(id, out var color) ? color : throw new KeyNotFoundException($"Resource ID #0x{id:x}");
}

/// <summary>Reads the assets from a folder the host sets.</summary>
public class AssetManager : Java.Lang.Object
{
	public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

	public Stream Open(string fileName) => File.OpenRead(Path.Combine(RootPath, fileName));
}
