// Stand-in for the Android API (Android.App) as far as this project calls it; no Android platform runs here.
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App;

public class Activity : Context
{
	public Window Window { get; } = new Window();
	public ActionBar ActionBar { get; } = new ActionBar();
	/// <summary>The intent that started this activity.</summary>
	public Intent Intent { get; set; }
	/// <summary>The views of the content layout by id, as the host placed them.</summary>
	public Dictionary<int, View> Views { get; } = new();

	public T FindViewById<T>(int id) where T : View => Views.TryGetValue(id, out var view) ? (T)view : null;

	protected internal virtual void OnCreate(Bundle savedInstanceState) { }

	public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
}

public class ActionBar : Java.Lang.Object
{
	public Drawable Background { get; private set; }

	public void SetBackgroundDrawable(Drawable d) => Background = d;
}
