using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ManagementBase.Backends;

namespace ManagementBase
{
	public interface IPublishableItem
	{
		string Content { get; set; }
		bool IsPublished { get; set; }
		DateTime LastFaildPublishing { get; set; }
		bool ProblemsDuringPublishing { get; set; }
	}

	public interface IPublishingSource
	{
		/// <summary>
		/// The next item to send, or null when nothing is waiting.
		/// </summary>
		IPublishableItem NextItemToSend { get; }
	}

	/// <summary>
	/// Queue pump: sends Source.NextItemToSend one after another while the connection allows it.
	/// A failed item is stamped with the failure time and ends the round; the next Publish() retries.
	/// </summary>
	public abstract class ContentPublisher
	{
		readonly ConnectionInformation connectionInformation;
		bool running;

		public IPublishingSource Source { get; set; }

		public event Action<IPublishableItem> ItemPublished = delegate { };

		protected ContentPublisher(ConnectionInformation connectionInformation)
		{
			this.connectionInformation = connectionInformation;
		}

		/// <summary>
		/// Sends one item; true when the receiver took it.
		/// </summary>
		protected abstract Task<bool> Publish(IPublishableItem item);

		internal virtual bool CanPublish => connectionInformation == null || connectionInformation.ShouldTryToPublish();

		public async void Publish()
		{
			await PublishAll();
		}

		internal async Task PublishAll()
		{
			if (running || Source == null) return;
			running = true;
			try
			{
				var sent = new HashSet<IPublishableItem>();
				while (CanPublish)
				{
					var item = Source.NextItemToSend;
					// An item still offered after being sent is not sent twice in one round.
					if (item == null || !sent.Add(item)) break;

					if (!await TryPublish(item))
					{
						item.LastFaildPublishing = DateTime.Now;
						item.ProblemsDuringPublishing = true;
						break;
					}
					item.IsPublished = true;
					ItemPublished(item);
				}
			}
			finally
			{
				running = false;
			}
		}

		internal Task<bool> PublishVia(ContentPublisher target, IPublishableItem item) => target.TryPublish(item);

		async Task<bool> TryPublish(IPublishableItem item)
		{
			try
			{
				return await Publish(item);
			}
			catch (Exception e)
			{
				BrabeTia.Report.Warning(GetType().Name + ".Publish", e);
				return false;
			}
		}
	}
}
