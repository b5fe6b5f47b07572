/*
 * A tree node that groups Mittel entries and child nodes under an IdTx and Name. Both lists are
 * created in the constructor and again after deserialization, so a node read with null lists still
 * ends up with empty ones.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace Pflanzenbau.Data
{
    public class MittelNode
    {
        public MittelNode() { EnsureListsNotNull(); }

        /// <summary>
        /// Chains to the parameterless constructor, so the lists exist before IdTx and Name are
        /// set.
        /// </summary>
        public MittelNode(string idTx, string name) : this()
        {
            IdTx = idTx;
            Name = name;
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            EnsureListsNotNull();
        }

        public string IdTx {get; set ;} 
        public string Name {get; set ;} 
        public List<MittelNode> SubNodes {get; set ;} 
        public List<Mittel> Mittel {get; set ;} 

        void EnsureListsNotNull()
        {
            if (SubNodes == null) SubNodes = new List<MittelNode>();
            if (Mittel == null) Mittel = new List<Mittel>();
        }
    }
}
