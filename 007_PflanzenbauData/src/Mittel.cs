/*
 * A Stammdatum entry holding an int EinheitId next to an embedded Einheit. NormGabeProHa is kept
 * as a string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pflanzenbau.Data
{
    public class Mittel : Stammdatum
    {
        public string Nummer { get; set; }
        public string MittelGruppeIdTx { get; set; }
        public int EinheitId { get; set; }
        public Einheit Einheit {get; set;}
        public string NormGabeProHa { get; set; }
    }
}
