/*
 * A product master record with number, group id, unit as both id and object, and a standard rate
 * per hectare stored as text.
 */
namespace Pflanzenbau.Data
{
    public class Mittel : Stammdatum
    {
        public string Nummer { get; set; }
        public string MittelGruppeIdTx { get; set; }
        public int EinheitId { get; set; }
        public Einheit Einheit { get; set; }
        public string NormGabeProHa { get; set; }
	}
}
