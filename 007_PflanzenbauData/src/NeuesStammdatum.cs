/*
 * Carries DatabaseGUID, DatenbestandName and AktuellesErntejahr together with eight object slots,
 * Mittel through Taetigkeit, all as public fields.
 */
namespace Pflanzenbau.Data
{
    public class NeuesStammdatum
    {
        public string DatabaseGUID;

        public string DatenbestandName;

        public int AktuellesErntejahr;

        public Mittel Mittel;

        public Maschine Maschine;

        public Person Person;

        public Schlag Schlag;

        public Betrieb Betrieb;

        public Frucht Frucht;

        public Sorte Sorte;

        public Taetigkeit Taetigkeit;

        public bool IsEmpty()
        {
            // True only when all eight object slots are null; DatabaseGUID, DatenbestandName and
            // AktuellesErntejahr are not checked, so a record with only those set still counts as
            // empty.
            return Mittel == null
                && Maschine == null
                && Person == null
                && Schlag == null
                && Betrieb == null
                && Frucht == null
                && Sorte == null
                && Taetigkeit == null;
        }
    }
}
