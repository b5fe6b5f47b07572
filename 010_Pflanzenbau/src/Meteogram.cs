/*
 * Shows a weather meteogram in a separate Android activity. Show(Location) formats the coordinates
 * into a URL under Host and passes it as the "meteogramUrl" extra. It also subscribes to the
 * parent form's Show event, and that handler removes itself the next time the form is shown.
 */
using BrabeTia;
using BrabeTia.InputForm;
using Android.Content;
using System.Globalization;
using Pflanzenbau.Droid;
using PerpetualEngine.Location;

namespace Pflanzenbau
{
	public class Meteogram
	{
		public void Show(string meteogramUrl)
		{			
			var intent = new Intent(SharedApp.Context, typeof(MeteogramActivity));
			intent.AddFlags(ActivityFlags.NewTask);

			intent.PutExtra("meteogramUrl", meteogramUrl);

			SharedApp.Context.StartActivity(intent);
		}

		public static string Host { get; set; } = "https://weather.example";
		string meteogramBaseUrl => Host + "/agro-meteogram/lat={0}&lon={1}";
		/// <summary>
		/// The en-US culture keeps a decimal point in the coordinates, writing 48.1 rather than
		/// 48,1 under German settings.
		/// </summary>
		readonly CultureInfo cultureInfo = new CultureInfo("en-US");
		Form parentForm;
		public Meteogram (Form parentForm)
		{
			this.parentForm = parentForm;
		}

		public void Show(Location location)
		{
			var meteogramUrl = string.Format(meteogramBaseUrl, location.Latitude.ToString(cultureInfo), location.Longitude.ToString(cultureInfo));
			Show(meteogramUrl);
			parentForm.Show += TrackReturnFromMeteogram;
		}

		void TrackReturnFromMeteogram ()
		{
			parentForm.Show -= TrackReturnFromMeteogram;
		}
	}
}
