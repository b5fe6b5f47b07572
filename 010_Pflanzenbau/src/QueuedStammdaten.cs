/*
 * Persistent queue of PublishableStammdatum entries stored under "QueuedStammdaten". It acts as
 * the source for a ContentPublisher. Each added item triggers publishing, and an item is removed
 * from the list once the publisher reports it published.
 */
using System.Linq;
using BrabeTia;
using ManagementBase;
using ManagementBase.Sqlite;
using Pflanzenbau.Data;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
	public class QueuedStammdaten : JsonPersistingList<PublishableStammdatum>, IPublishingSource
	{
		#region private members
		ContentPublisher publisher;
		#endregion
		public QueuedStammdaten(ContentPublisher publisher) : base("QueuedStammdaten")
		{
			this.publisher = publisher;
			publisher.Source = this;
			// Removes a published item by its Id; an Id no longer in the list is ignored.
			publisher.ItemPublished += item => {
				string id = (item as IIdentifiable).Id;
				if(Contains(id))
					Remove(id);
			};
			// Publishes right away so that entries left over from a previous run are sent without
			// waiting for a new Add.
			publisher.Publish();
		}
		
		public override void Add(PublishableStammdatum value)
		{			
			base.Add(value);
			Report.BusinessLogic(this, "storing new Stammdatum");
			publisher.Publish();
		}

		#region IPublishingSource implementation
		public IPublishableItem NextItemToSend {
			get {
				return FindOldestUnsentItem(false);
			}
		}

		IPublishableItem FindOldestUnsentItem(bool returnProblematicalItems = false)
		{
			// Sorts unpublished items by LastFaildPublishing ascending. The stable second OrderBy
			// keeps the first ordering only among ties, where items with ProblemsDuringPublishing
			// come first.
			return Reverse()
				.Where(i => !i.IsPublished)
				.OrderBy(i => !i.ProblemsDuringPublishing)
				.OrderBy(i => i.LastFaildPublishing)
				.FirstOrDefault();
		}
		#endregion
		static SimpleStorage Store { get {
				return SimpleStorage.EditGroup("QueuedStammdaten");
			} }
	}
}
