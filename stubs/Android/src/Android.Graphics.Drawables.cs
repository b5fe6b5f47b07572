// Stand-in for the Android API (Android.Graphics.Drawables) as far as this project calls it; no Android platform runs here.
using Android.Graphics;

namespace Android.Graphics.Drawables;

public abstract class Drawable : Java.Lang.Object
{
	public abstract void Draw(Canvas canvas);
	public abstract void SetAlpha(int alpha);
	public abstract void SetColorFilter(ColorFilter colorFilter);
	/// <summary>A PixelFormat value: -1 opaque, -2 transparent, -3 translucent.</summary>
	public abstract int Opacity { get; }
}

public class ColorDrawable : Drawable
{
	public ColorDrawable(Color color) => Color = color;

	public Color Color { get; private set; }
	public ColorFilter ColorFilter { get; private set; }

	/// <summary>Nothing is drawn here.</summary>
	public override void Draw(Canvas canvas) { }
	public override void SetAlpha(int alpha) => Color = new Color(Color.R, Color.G, Color.B, alpha);
	public override void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
	public override int Opacity => Color.A == 255 ? -1 : Color.A == 0 ? -2 : -3;
}
