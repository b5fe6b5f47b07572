// Stand-in for the Android API (Android.Views) as far as this project calls it; no Android platform runs here.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Android.Views;

[Flags]
public enum WindowManagerFlags
{
	KeepScreenOn = 0x80
}

/// <summary>Keeps the flags set on it, so a reader can see e.g. whether the screen is kept on.</summary>
public class Window : Java.Lang.Object
{
	public WindowManagerFlags Flags { get; private set; }

	public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
	public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
}

public enum ViewStates
{
	Visible = 0,
	Invisible = 4
}

public class View : Java.Lang.Object
{
	public ViewStates Visibility { get; set; }
	public Drawable Background { get; set; }

	public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
}

public class ViewGroup : View
{
}

public class LayoutInflater : Java.Lang.Object
{
	/// <summary>
	/// No layout files here: every layout comes out as an empty LinearLayout (the root of the
	/// project's layouts) that remembers its layout id.
	/// </summary>
	public View Inflate(int resource, ViewGroup root, bool attachToRoot) => new LinearLayout { LayoutResource = resource };
}
