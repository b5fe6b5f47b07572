/*
 * Version store for the management-data migrator, kept under the key "managementData" in the
 * shared version group.
 */
using PerpetualEngine.Storage;

namespace ManagementBase.Migration
{
    public class ManagementDataVersionPersistence : MigratorVersionPersistence
    {
        public ManagementDataVersionPersistence() : base("managementData")
        {
        }
    }
}
