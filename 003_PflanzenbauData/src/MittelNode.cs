/*
 * A tree node for products, where each node holds child nodes and products. Both lists are created
 * in the constructors and again after Json.NET deserialization, so walking the tree needs no null
 * checks on them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pflanzenbau.Data
{
	public class MittelNode
	{
		public MittelNode()
		{
			EnsureListsNotNull();
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so the lists exist before id and name are
		/// set.
		/// </summary>
		public MittelNode(string idTx, string name)
			: this()
		{
			this.IdTx = idTx;
            this.Name = name;
        }

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			EnsureListsNotNull();
		}

		public string IdTx { get; set; }
		public string Name { get; set; }
		public List<MittelNode> SubNodes { get; set; }
		public List<Mittel> Mittel { get; set; }

		private void EnsureListsNotNull()
		{
			if (SubNodes == null)
				SubNodes = new List<MittelNode>();

			if (Mittel == null)
				Mittel = new List<Mittel>();
		}
    }
}
