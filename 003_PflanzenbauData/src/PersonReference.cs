/*
 * Links a documentation entry to a person with optional area and hours.
 */
using Newtonsoft.Json;
namespace Pflanzenbau.Data
{
	public class PersonReference : ResourceReference
	{
		/// <summary>
		/// Id maps onto PersonId and is left out of JSON, so only PersonId is written.
		/// </summary>
		[JsonIgnore]
		public override string Id
		{
			get
			{
				return this.PersonId;
			}
			set
			{
				this.PersonId = value;
			}
		}

		public string PersonId { get; set; }
		public double? FlaecheInHa { get; set; }
		public double? Stunden { get; set; }
	}
}
