/*
 * Names a Schlag by SchlagId, together with the hectares worked, written without rounding.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class SchlagReference
    {
        public string SchlagId {get; set; }
        public double BearbeitungsFlaecheInHa { get; set; } 
    }
}
