// The app's full-screen meteogram activity: shows the page at the "meteogramUrl" it is started with.
using Android.App;
using Android.OS;

namespace Pflanzenbau.Droid
{
	public class MeteogramActivity : Activity
	{
		/// <summary>The page shown full screen.</summary>
		public string MeteogramUrl { get; private set; }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			MeteogramUrl = Intent.GetStringExtra("meteogramUrl");
		}
	}
}
