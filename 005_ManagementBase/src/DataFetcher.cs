using System.Threading.Tasks;

namespace ManagementBase
{
	/// <summary>
	/// Turns one kind of data received from the desktop program into app data.
	/// </summary>
	public abstract class DataFetcher
	{
		public string Id { get; }

		protected DataFetcher(string id)
		{
			Id = id;
		}

		public abstract Task<object> Deserialize(string data);

		public abstract void Import(object obj);
	}
}
