using PerpetualEngine.Storage;

namespace ManagementBase.Migration
{
    /// <summary>
    /// Stores this migrator's version under the key "FenriNiaBackend" in the shared group.
    /// </summary>
    public class FenriNiaBackendVersionPersistence : MigratorVersionPersistence
    {
        public FenriNiaBackendVersionPersistence() : base("FenriNiaBackend")
        {
        }
    }
}
