/*
 * Wraps a NeuesStammdatum as a publishable item with its own GUID. It serializes the wrapped
 * object to JSON each time Content is read. The publishing state it reports is fixed: never
 * published and always marked as having problems.
 */
using System;
using ManagementBase;
using Pflanzenbau.Data;
using Newtonsoft.Json;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
	[Serializable]
	public class PublishableStammdatum : IPublishableItem, IIdentifiable
	{
		public string Id { get; set; }
		public string ContentType { get; set; }
		/// <summary>
		/// The setter ignores its value, so Content always reflects the current stammdatum.
		/// </summary>
		public string Content { get { return JsonConvert.SerializeObject(stammdatum); } set {} }

		public NeuesStammdatum stammdatum;

		public PublishableStammdatum(NeuesStammdatum stammdatum)
		{
			// Each wrapper gets a new GUID, separate from any id inside the Stammdatum.
			Id = Guid.NewGuid().ToString();
			this.stammdatum = stammdatum;
			ContentType = "NeuesStammdatum";
		}

		#region IPublishableItem implementation
		public bool IsPublished {			
			get{ return false; }	
			set{}
		}

		public DateTime LastFaildPublishing {get;set;}

		public bool ProblemsDuringPublishing {			
			get{ 
				return true;
			}	
			set{}
		}
		#endregion
	}
}
