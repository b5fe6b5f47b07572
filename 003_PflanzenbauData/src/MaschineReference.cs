/*
 * Links a documentation entry to a machine with optional area and hours, plus serial number, UUID
 * and ISOBUS identification.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class MaschineReference : ResourceReference
	{
		/// <summary>
		/// Id is an alias for MaschineId: setting either one changes both, and JsonIgnore keeps the
		/// value from appearing twice in JSON.
		/// </summary>
		[JsonIgnore]
		public override string Id
		{
			get
			{
				return this.MaschineId;
			}
			set
			{
				this.MaschineId = value;
			}
		}

		public string MaschineId { get; set; }
		public double? FlaecheInHa { get; set; }
		public double? Stunden { get; set; }

		public string SerialNumber { get; set; }
		public string MaschineUUID { get; set; }

		/// <summary>
		/// Not created by any constructor here, so this list may be null.
		/// </summary>
		public List<IsoMachineElement> IsoMachineElements { get; set; }

		public string IsoClientNAME { get; set; }
		public string IsoStructureLabel { get; set; }
		public string IsoMachineDescription { get; set; }
	}
}
