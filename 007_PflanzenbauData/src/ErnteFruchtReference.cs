/*
 * Names a harvested FruchtId with its MengeGesamt in unit EinheitId, written without rounding.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class ErnteFruchtReference
    {
        public string FruchtId { get; set; }
        public double MengeGesamt { get; set; }
        public string EinheitId { get; set; }
    }
}
