using Xamarin.Auth;

namespace ManagementBase
{
	public static class PasswordStore
	{
		/// <summary>
		/// Prefix of the account-store service names of this app.
		/// </summary>
		public const string AppID = "Pflanzenbau";
	}

	public abstract class PasswordStoreBase
	{
		protected AccountStore CreateStore() => AccountStore.Create();
	}
}
