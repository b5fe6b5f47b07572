/*
 * Extension methods that turn master records into the reference objects used elsewhere, copying
 * Ids and unit, area or performance details. Quantities per hectare start at 0. An identity test
 * compares two records by Id or UUID.
 */
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public static class PocoExtensions
    {
        public static MittelReference ToReference(this Mittel mittel)
        {
            return new MittelReference
            {
                MittelId = mittel.Id,
                MengeProHa = 0,
                EinheitId = mittel.Einheit?.Id
            };
        }

        public static SchlagReference ToReference(this Schlag schlag)
        {
            return new SchlagReference
            {
                SchlagId = schlag.Id,
                BearbeitungsFlaecheInHa = schlag.Flaeche
            };
        }

        public static PersonReference ToReference(this Person person)
        {
            return new PersonReference
            {
                PersonId = person.Id,
                Leistungseinheit = person.Leistungseinheit
            };
        }

        public static MaschineReference ToReference(this Maschine maschine)
        {
            return new MaschineReference
            {
                MaschineId = maschine.Id,
                MaschineUUID = maschine.UUID,
                Leistungseinheit = maschine.Leistungseinheit
            };
        }

        public static AussaatSorteReference ToReference(this Sorte sorte)
        {
            return new AussaatSorteReference
            {
                SorteId = sorte.Id,
                FruchtId = sorte.FruchtId,
                MengeProHa = 0,
                EinheitId = sorte.EinheitSaatgut?.Id ?? DataRetriever.GetFrucht(sorte.FruchtId).EinheitSaatgut?.Id
            };
        }

        public static bool EqualsIdentifier(this Stammdatum stammdatum, Stammdatum otherStammdatum)
        {
            // Equal when the Ids match, or when this record has a non-empty UUID equal to the
            // other's; two records with empty UUIDs and different Ids are not equal.
            return stammdatum.Id == otherStammdatum.Id || 
                (!string.IsNullOrEmpty(stammdatum.UUID) && stammdatum.UUID == otherStammdatum.UUID);
        }
    }
}
