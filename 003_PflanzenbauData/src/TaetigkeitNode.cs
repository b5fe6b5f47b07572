/*
 * A tree node for activities that holds child nodes and activities; both lists exist after
 * construction and after Json.NET deserialization. AuswahlFelder derives the node's field choices
 * from its activities and is not serialized.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pflanzenbau.Data
{
	public class TaetigkeitNode
	{
		public TaetigkeitNode()
		{
			EnsureListsNotNull();
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the lists are ready before id and name are
		/// set.
		/// </summary>
		public TaetigkeitNode(string idTx, string name)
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
		public List<TaetigkeitNode> SubNodes { get; set; }
		public List<Taetigkeit> Taetigkeiten { get; set; }

		[JsonIgnore]
		public string[] AuswahlFelder
		{
			get
			{
                // A new or group-only node has no activities and so no field choices.
                var taetigkeit = this.Taetigkeiten.FirstOrDefault();
                // Only the first activity counts, and a null array on it also yields an empty
                // array, so callers never receive null.
                return taetigkeit?.AuswahlFelder ?? new string[0];
			}
		}

		private void EnsureListsNotNull()
		{
			if (SubNodes == null) 
				SubNodes = new List<TaetigkeitNode>();

			if (Taetigkeiten == null)
				Taetigkeiten = new List<Taetigkeit>();
		}
    }
}
