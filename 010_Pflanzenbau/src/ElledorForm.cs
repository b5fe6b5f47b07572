/*
 * Android half of ElledorForm: it tints the activity's action bar with the form's colour while the
 * form is shown and sets the bar back to black when the form is hidden. Both drawables are built
 * once from ActionBarColor, so the constructor must assign that colour before calling
 * PlatformSpecificConstructor.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.App;
using Android.Widget;
using Android.Views;

namespace Pflanzenbau
{
	public partial class ElledorForm : Form
	{
        private Drawable actionbarColor;
        private Drawable actionbarOldColor;
        partial void PlatformSpecificConstructor()
        {
            actionbarColor = new ColorDrawable(Color.Rgb(ActionBarColor[0], ActionBarColor[1], ActionBarColor[2]));
            actionbarOldColor = new ColorDrawable(Color.Black);
            Show += () =>
            {
                SetNavBarColor(actionbarColor);
            };
            Hide += () =>
            {
                SetNavBarColor(actionbarOldColor);
            };
        }

        void SetNavBarColor(Drawable color)
        {
            var activity = (Activity)(SharedApp.Screen as AndroidScreen).MainActivity;
            activity.ActionBar.SetBackgroundDrawable(color);
        }
    }

}
