// The example host: it does the phone platform's part for the app and no more (see README).
using System;
using System.IO;
using BrabeTia;
using ManagementBase;
using Pflanzenbau;

namespace Host
{
	public static class Platform
	{
		public static UsbCableStateHandler UsbCable { get; private set; }

		/// Sets the platform services the app reads, creates the app class, and calls Init and Enter.
		public static SharedManagementApp Start(bool cas, string storage, string assets, string server = null)
		{
			Directory.CreateDirectory(storage);
			PerpetualEngine.Storage.SimpleStorage.Folder = storage;
			PCLStorage.FileSystem.LocalStoragePath = Path.Combine(storage, "files");
			Xamarin.Auth.AccountStore.Folder = storage;
			Android.Content.Res.AssetManager.RootPath = assets;
			// The platform starts the app's main activity, which asks for the runtime permissions.
			var platform = new Android.App.Activity();
			platform.StartActivity(new Android.Content.Intent(platform, typeof(BrabeTia.Droid.CasActivity)));
			var activity = platform.LastActivity;
			SharedApp.Context = activity;
			SharedApp.CurrentActivity = activity;
			UrlOpener.SetContext(activity);
			Xamarin.Forms.Device.PlatformServices = new FormsPlatform();
			// The platform's map view and the views the radar labels live in.
			activity.Resources.Colors[Pflanzenbau.Droid.Resource.Color.maincolor] = Android.Graphics.Color.Rgb(0x2E, 0x7D, 0x32);
			for (int i = 0; i < 6; i++)
				activity.Views[Pflanzenbau.Droid.Resource.Id.timeStamp0 + i] = new Android.Widget.TextView { Visibility = Android.Views.ViewStates.Invisible };
			BrabeTia.Map.Map.PlatformMapFragment = new Android.Gms.Maps.SupportMapFragment { Activity = activity };
			BrabeTia.Map.Map.PlatformGoogleMap = new Android.Gms.Maps.GoogleMap();
			Pelrenia.App.Api.InCab.ServiceProvider.Init();
			UsbCable = new UsbCableStateHandler();
			Pelrenia.App.Api.InCab.ServiceProvider.Register<IUsbCableStateHandler>((c, p) => UsbCable);

			if (server != null)
				PointServicesAt(server);

			SharedManagementApp app = cas ? new SharedCASPflanzenbauApp() : new SharedFenriNiaPflanzenbauApp();
			app.Init();
			app.Enter();
			MessageBusBase.EnterForeground();
			return app;
		}

		/// The settings that name the outside services, pointed at the replacement server (stubs/Server).
		static void PointServicesAt(string server)
		{
			PerpetualEngine.Storage.SimpleStorage.EditGroup("FenriNiaBackend").Put("URL", server);
			Pflanzenbau.Backends.FenriNiaHost.TestValue = server;
			WeeklyWeatherForecast.Host = WeatherForm.MeteogramHost = Meteogram.Host = RainImagesDownloader.RadarHost = server;
			RainometerLib.Downloader.GeocodeHost = RainometerLib.Downloader.WeatherHost = RainometerLib.Downloader.RainHost = server;
			Pflanzenbau.UserInformation.UserInformerFactory.MessageHost = Pflanzenbau.UserInformation.UserInformerFactory.LocalMessageHost = server;
			ManagementBase.Backends.DesktopBackend.DispatcherUrl = server;
		}
	}
}
