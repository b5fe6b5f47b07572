/*
 * Declares a migrator that decides whether to migrate, updates management data and sets its
 * maximum version, plus a persisted version number.
 */
using System;

namespace ManagementBase.Migration
{
    public interface IManagementDataMigrator
    {
        bool ShouldMigrate { get; }
        void Update(Data.ManagementDataBase data);
        void SetMaxVersion();
    }

    public interface IMigratorVersionPersistence
    {
        Int32 Version { get; set; }
    }
}
