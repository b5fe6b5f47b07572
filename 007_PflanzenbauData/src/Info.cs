/*
 * The base of the per-field entries: HarvestYear is a public field and Datum is a property.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Info
    {
        public int HarvestYear;

        public DateTime Datum { get; set; }    
    }
}
