// Stand-in for the Android API (Android.Widget) as far as this project calls it; no Android platform runs here.
using Android.Graphics;
using Android.Views;

namespace Android.Widget;

public class LinearLayout : ViewGroup
{
	/// <summary>The layout id it was inflated from.</summary>
	public int LayoutResource { get; set; }
}

public class TextView : View
{
	public string Text { get; set; }
	public Color TextColor { get; private set; }

	public void SetTextColor(Color color) => TextColor = color;
}
