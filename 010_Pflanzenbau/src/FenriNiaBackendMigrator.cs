/*
 * Removes stored backend credentials once, through the migration framework. ShouldMigrate reports
 * whether the "FenriNiaBackend" storage group still holds a credentials entry, and the upgrade to
 * version 1 deletes it. The migrator keeps no data object of its own, so Load yields null and Save
 * does nothing; all the work happens on the storage group.
 */
using System;
using BrabeTia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PerpetualEngine.Storage;
using ManagementBase.Migration;
using Pflanzenbau.Data;

namespace Pflanzenbau
{
    public class FenriNiaBackendMigrator : DataMigrator<object>
    {
        SimpleStorage storage;
        String CredentialsKey = "Credentials";
        public FenriNiaBackendMigrator(IMigratorVersionPersistence versionPersistence) : base(versionPersistence)
        {
            storage = SimpleStorage.EditGroup("FenriNiaBackend");
        }

        public override bool ShouldMigrate()
        {
            var credentialsExist = storage.HasKey(CredentialsKey);

            return credentialsExist;
        }

        public override object Load()
        {
            return null;
        }

        public override void Save(object data)
        {
        }

        public override void UpgradeToVersion(int version, object data)
        {
            if (version == 1) {
                storage.Delete(CredentialsKey);
            }
        }

        /// <summary>
        /// Only one upgrade step exists, so version 1 is the final state.
        /// </summary>
        protected override int MaxVersion {
            get {
                return 1;
            }
        }
    }
}
