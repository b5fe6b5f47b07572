/*
 * Draws one icon-font character as an Android drawable, coloured by the enabled flag. Each Draw
 * builds a new paint sized to 0.618 of canvas height (100 px gives 61.8), loads the typeface from
 * assets, then hands off to DrawTextCentered, which measures the text into the shared bounds field
 * before placing the glyph.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using BrabeTia.InputForm;

namespace BrabeTia.Droid
{
    public class IconDrawable : Drawable
    {
        private char icon;
        private bool enabled;
        /// <summary>
        /// Scratch rectangle that GetTextBounds fills on each draw; it is not the drawable's own
        /// bounds.
        /// </summary>
        private Rect bounds = new Rect();

        public IconDrawable(char icon, bool enabled = true)
        {
            this.icon = icon;
            this.enabled = enabled;
        }

        public override void Draw(Canvas canvas)
        {
            var paint = new Paint
            {
                Color = SharedApp.Context.Resources.GetColor(enabled ? Resource.Color.maincolor : Resource.Color.gray),
                TextSize = canvas.Height * 0.618f
            };
            paint.SetTypeface(Typeface.CreateFromAsset(SharedApp.Context.Assets, LabelItem.IconFont + ".ttf"));
            DrawTextCentered(canvas, paint, icon.ToString());
        }

        void DrawTextCentered(Canvas canvas, Paint paint, string text)
        {
            paint.GetTextBounds(text, 0, text.Length, bounds);
            // Shifts the origin by the text-bounds centre, so the glyph's visual centre lands on
            // the middle of the canvas.
            canvas.DrawText(text, canvas.Width / 2f - bounds.ExactCenterX(), canvas.Height / 2f - bounds.ExactCenterY(), paint);
        }

        /// <summary>
        /// Alpha and colour-filter requests are ignored, so the colour comes only from the enabled
        /// flag.
        /// </summary>
        public override void SetAlpha(int alpha) { }
        public override void SetColorFilter(ColorFilter cf) { }
        /// <summary>
        /// -3 matches Android's PixelFormat.Translucent, so callers assume transparent pixels.
        /// </summary>
        public override int Opacity => -3;
    }
}
