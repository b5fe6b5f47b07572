/*
 * A plain record tying a FruchtId and SorteId to an Erntejahr and AnbauNummer, with a Flaeche and
 * a planned Ertrag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class AngebauteFrucht
    {
        public short Erntejahr { get; set; }
        public short AnbauNummer { get; set; }
        /// <summary>
        /// Flaeche is written with at most four decimals through PArea, and read back unchanged.
        /// </summary>
        [JsonConverter(typeof(DoubleConverter<PArea>))]
        public double Flaeche { get; set; }
        public string FruchtId { get; set; }
        public string SorteId { get; set; }
        //Betriebszweigabrechnung, Deckungsbeitrag
        public Ertrag PlanErtrag { get; set; }
        public string SowingType { get; set; }
    }
}
