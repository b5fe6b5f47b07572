/*
 * Persists one migrator's version number as an integer under its own key inside the shared
 * "persistenceVersion" SimpleStorage group, so several migrators keep independent versions in one
 * place.
 */
using System;
using PerpetualEngine.Storage;

namespace ManagementBase.Migration
{
    public class MigratorVersionPersistence : IMigratorVersionPersistence
    {
        public const string GroupKey = "persistenceVersion";

        private readonly string VersionKey;

        private SimpleStorage store;

        public MigratorVersionPersistence(string versionKey)
        {
            VersionKey = versionKey;
            store = SimpleStorage.EditGroup(GroupKey);
        }

        public int Version {
            get {
                return store.Get<int>(VersionKey);
            }
            set {
                store.Put(VersionKey, value);
            }
        }
    }
}
