// Stand-in for the Android API (Android.Graphics) as far as this project calls it; no Android platform runs here.
// Nothing is drawn: a canvas records the texts drawn on it.
using System;
using System.Collections.Generic;
using Android.Content.Res;

namespace Android.Graphics;

public struct Color
{
	public byte R, G, B, A;

	public Color(int r, int g, int b, int a = 255)
	{
		R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
	}

	public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
	public static Color Black => new Color(0, 0, 0);
	public static Color DarkGray => new Color(0xA9, 0xA9, 0xA9);
}

public class Rect : Java.Lang.Object
{
	public int Left, Top, Right, Bottom;

	public float ExactCenterX() => (Left + Right) * 0.5f;
	public float ExactCenterY() => (Top + Bottom) * 0.5f;
}

public class Canvas : Java.Lang.Object
{
	public int Width { get; set; }
	public int Height { get; set; }
	public List<(string Text, float X, float Y, Paint Paint)> DrawnTexts { get; } = new();

	public void DrawText(string text, float x, float y, Paint paint) => DrawnTexts.Add((text, x, y, paint));
}

public class Typeface : Java.Lang.Object
{
	public string AssetPath { get; private set; }

	public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface { AssetPath = path };
}

public class ColorFilter : Java.Lang.Object
{
}

public class Paint : Java.Lang.Object
{
	public Color Color { get; set; }
	public float TextSize { get; set; }
	public Typeface Typeface { get; private set; }

	public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;

	/// <summary>
	/// No font is measured: each glyph counts 0.6 × TextSize wide and 0.7 × TextSize above the
	/// baseline.
	/// </summary>
	public void GetTextBounds(string text, int start, int end, Rect bounds)
	{
		bounds.Left = 0;
		bounds.Bottom = 0;
		bounds.Right = (int)Math.Round((end - start) * TextSize * 0.6f);
		bounds.Top = -(int)Math.Round(TextSize * 0.7f);
	}
}
