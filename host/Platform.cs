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
			var activity = new Android.App.Activity();
			SharedApp.Context = activity;
			SharedApp.CurrentActivity = activity;
			LocationManager.PermissionGranted = true;
			Notification.PermissionGranted = true;
			UrlOpener.SetContext(activity);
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
			WeeklyWeatherForecast.Host = WeatherForm.MeteogramHost = Meteogram.Host = RainImagesDownloader.RadarHost = server;
			RainometerLib.Downloader.GeocodeHost = RainometerLib.Downloader.WeatherHost = RainometerLib.Downloader.RainHost = server;
			Pflanzenbau.UserInformation.UserInformerFactory.MessageHost = Pflanzenbau.UserInformation.UserInformerFactory.LocalMessageHost = server;
		}
	}
}
