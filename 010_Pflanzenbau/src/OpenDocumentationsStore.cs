/*
 * Keeps open bookings under the storage key "OffeneBuchungen" and upgrades them once. Clean reads
 * a stored persistence version, which defaults to 1 when none was saved. Below 2 it sets every
 * person's area to the booking's total plot area, then records version 2 so later calls skip the
 * change.
 */
using ManagementBase;
using System.Collections.Generic;
using System.Linq;
using Pflanzenbau.Data;
using BrabeTia;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    public class OpenDocumentationsStore : BuchungsStore<PflanzenbauOffeneBuchung>
    {
        public OpenDocumentationsStore() : base("OffeneBuchungen") { }

        public void Clean()
        {
            Report.UIFlow(this);
            var persistence = SimpleStorage.EditGroup("persistenceVersion");
            // Never-saved version reads as 1, so first use runs the upgrade.
            int persistenceVersion = persistence.Get<int>("offeneBuchungen", 1);
            if (persistenceVersion < 2)
            {
                SetAreaToPersonen();
            }
            persistence.Put("offeneBuchungen", 2);
        }

        public void SetAreaToPersonen()
        {
            List<PflanzenbauOffeneBuchung> corrected = new List<PflanzenbauOffeneBuchung>();
            foreach (var buchung in this.OfType<PflanzenbauOffeneBuchung>())
            {
                // Sum of all plot areas, e.g. plots of 2.5 ha and 1.5 ha give each person 4.0 ha.
                double schlagFlaeche = buchung.Data.Schlaege.Select(s => s.BearbeitungsFlaecheInHa).Sum();
                buchung.Data.Personen.ForEach(p => p.FlaecheInHa = schlagFlaeche);
                corrected.Add(buchung);
            }
            // Writes happen only after enumeration of the store has finished.
            foreach (var buchung in corrected)
            {
                this.Put(buchung);
            }
        }
    }
}
