/*
 * Starts a review by opening the app's store page through UrlOpener.
 */
using BrabeTia;
using Android.Content;
using BrabeTia.InputForm;

namespace Pflanzenbau
{
	public class InAppReview
	{

		void PlatformSpecificStart()
		{
			UrlOpener.Open("https://play.google.com/store/apps/details?id=com.fenrinia365.pflanzenbau");
		}

		public void Start()
		{
			PlatformSpecificStart();
		}
	}
}
