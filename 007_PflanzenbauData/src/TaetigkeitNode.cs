/*
 * Models a tree of nodes, each with IdTx, Name, child nodes and Taetigkeit items; both lists are
 * guaranteed non-null after construction and after deserialization.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pflanzenbau.Data
{
    public class TaetigkeitNode
    {
        public TaetigkeitNode()
        {
            EnsureListsNotNull();
        }

        public TaetigkeitNode(string idTx, string name) : this()
        {
            IdTx = idTx;
            Name = name;
        }

        /// <summary>
        /// Json.NET calls this after populating the node, since a null in the input would replace
        /// the lists the constructor created.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            EnsureListsNotNull();
        }

        public string IdTx { get; set; }

        public string Name { get; set; }

        public List<TaetigkeitNode> SubNodes { get; set; }

        public List<Taetigkeit> Taetigkeiten { get; set; }

        /// <summary>
        /// Not serialized; empty when Taetigkeiten is empty.
        /// </summary>
        [JsonIgnore]
        public string[] AuswahlFelder
        {
            // Reads only the first Taetigkeit; also yields an empty array when that entry's
            // AuswahlFelder is null.
            get { return Taetigkeiten.FirstOrDefault()?.AuswahlFelder ?? new string[0]; }
        }

        void EnsureListsNotNull()
        {
            if (SubNodes == null) SubNodes = new List<TaetigkeitNode>();
            if (Taetigkeiten == null) Taetigkeiten = new List<Taetigkeit>();
        }
    }
}
