/*
 * Carries a new master-data entry: database and dataset identifiers, the current Erntejahr, and
 * one public slot per record kind.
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

        /// <summary>
        /// True only when all eight record slots are null; the database, dataset and Erntejahr
        /// fields are not checked.
        /// </summary>
        public bool IsEmpty()
        {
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
