// Replacement of the Xamarin.Auth account store as far as this project calls it: accounts per service id,
// kept as plain JSON in AccountStore.Folder/accounts.json (no platform key store here).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Xamarin.Auth;

public class Account
{
	public Account(string username, IDictionary<string, string> properties)
	{
		Username = username;
		Properties = new Dictionary<string, string>(properties);
	}

	public string Username { get; }
	public Dictionary<string, string> Properties { get; }
}

public class AccountStore
{
	/// <summary>Folder of the account file; the host (or a test) sets it.</summary>
	public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "Xamarin.Auth");

	static readonly object sync = new object();

	public static AccountStore Create() => new AccountStore();

	static string FilePath => Path.Combine(Folder, "accounts.json");

	static Dictionary<string, List<Account>> Load()
		=> File.Exists(FilePath)
			? JsonConvert.DeserializeObject<Dictionary<string, List<Account>>>(File.ReadAllText(FilePath))
			: new Dictionary<string, List<Account>>();

	static void Write(Dictionary<string, List<Account>> services)
	{
		Directory.CreateDirectory(Folder);
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(services));
	}

	/// <summary>Stores the account for the service, replacing a stored one of the same user name.</summary>
	public void Save(Account account, string serviceId)
	{
		lock (sync)
		{
			var services = Load();
			if (!services.TryGetValue(serviceId, out var accounts))
				services[serviceId] = accounts = new List<Account>();
			accounts.RemoveAll(a => a.Username == account.Username);
			accounts.Add(account);
			Write(services);
		}
	}

	public IEnumerable<Account> FindAccountsForService(string serviceId)
	{
		lock (sync)
			return Load().TryGetValue(serviceId, out var accounts) ? accounts : Enumerable.Empty<Account>();
	}

	public void Delete(Account account, string serviceId)
	{
		lock (sync)
		{
			var services = Load();
			if (services.TryGetValue(serviceId, out var accounts) && accounts.RemoveAll(a => a.Username == account.Username) > 0)
				Write(services);
		}
	}
}
