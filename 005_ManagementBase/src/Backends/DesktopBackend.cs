using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrabeTia.InputForm;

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

namespace ManagementBase.Backends
{
	/// <summary>
	/// The data fetchers of the desktop link, chosen by the kind of data received.
	/// </summary>
	public class DataFetcherList
	{
		readonly List<DataFetcher> fetchers = new List<DataFetcher>();

		public void AddFetcher(DataFetcher fetcher)
		{
			fetchers.Add(fetcher);
		}

		/// <summary>
		/// Imports data of the given kind; false when no fetcher takes that kind.
		/// </summary>
		public async Task<bool> Receive(string kind, string data)
		{
			var fetcher = fetchers.FirstOrDefault(f => f.Id == kind);
			if (fetcher == null) return false;
			fetcher.Import(await fetcher.Deserialize(data));
			return true;
		}
	}

	/// <summary>
	/// Link to the desktop farm program. The pairing transport is not part of this code base, so
	/// the backend shows the pairing instructions and never becomes authorized by itself.
	/// </summary>
	public class DesktopBackend : Backend
	{
		readonly string kopplungsAnleitung;

		public DataFetcherList Fetcher { get; } = new DataFetcherList();

		public DesktopBackend(string kopplungsAnleitung)
		{
			this.kopplungsAnleitung = kopplungsAnleitung;
		}

		public override bool IsAuthorized => false;

		public override GroupItem CreateHowtoGroup()
		{
			var group = new GroupItem(Translate.KopplungMitDesktop);
			group.Add(new StyledHtmlItem(kopplungsAnleitung));
			return group;
		}
	}
}
