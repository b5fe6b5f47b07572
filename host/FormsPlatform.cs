// The platform's services for Xamarin.Forms (Device.OpenUri and the like), as far as the app calls them:
// a plain stand-in of the phone's side; opening a URI goes to the platform's browser intent (UrlOpener).
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
	class FormsPlatform : IPlatformServices
	{
		public bool IsInvokeRequired => false;
		public OSAppTheme RequestedTheme => OSAppTheme.Light;
		public string RuntimePlatform => Device.Android;
		public void OpenUriAction(Uri uri) => BrabeTia.UrlOpener.Open(uri.ToString());
		public void BeginInvokeOnMainThread(Action action) => BrabeTia.UIThread.Run(action);
		public void StartTimer(TimeSpan interval, Func<bool> callback) => new Timer(_ => callback(), null, interval, interval);
		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
		public string GetHash(string input) => GetMD5Hash(input);
		public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
		public Ticker CreateTicker() => throw new NotSupportedException();
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
		public Color GetNamedColor(string name) => Color.Default;
		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
		public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
		public void QuitApplication() => Environment.Exit(0);
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
	}
}
