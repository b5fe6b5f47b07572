/*
 * Keeps the person id in the "User" storage group and decides which Dokumentation entries concern
 * this user; an empty id turns this filter off.
 */
using PerpetualEngine.Storage;
using Pflanzenbau.Data;
using System.Collections.Generic;
using System.Linq;

namespace Pflanzenbau
{
    public class User
    {
        public bool IsInterestedIn(PflanzenbauDokumentation dokumentation)
        {
            // Ist personalisierung nicht aktiv
            if (string.IsNullOrEmpty(Id))
            {
                return true;
            }

            List<PersonReference> personen = dokumentation.Personen;

            // Keine Personen im Cloud-Dokument bedeutet, alle sind interessiert
            return !personen.Any() || personen.Any(p => p.PersonId == Id);
        }

        SimpleStorage store = SimpleStorage.EditGroup("User");
        string storageKey = "PersonId";

        public event System.Action IdChanged = () => { };
        public string Id
        {
            get
            {
                return store.Get(storageKey, "");
            }
            set
            {
                // The id is written and IdChanged is raised only on a real change, so assigning
                // the same id fires nothing.
                if (this.Id != value)
                {
                    store.Put(storageKey, value);
                    this.IdChanged();
                }
            }
        }

        public void Clear()
        {
            store.Delete(storageKey);
            // Besides deleting the id, this drops every IdChanged subscriber by resetting the
            // event to an empty handler.
            this.IdChanged = () => { };
        }
    }
}
