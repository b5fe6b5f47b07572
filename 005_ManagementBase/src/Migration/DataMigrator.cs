/*
 * Base for data upgrades tracked by a persisted version number. Upgrade does nothing when the
 * stored version equals MaxVersion. Otherwise, if the subclass reports data to migrate, it loads
 * the data once, applies UpgradeToVersion for each version after the stored one up to MaxVersion,
 * and saves it. It then records MaxVersion, even when nothing was migrated.
 */
using System;

namespace ManagementBase.Migration
{
    /// <summary>
    /// Manages upgrading data with a fixed maximum version number.
    /// Version number is persisted by <see cref="IMigratorVersionPersistence"/>.
    /// </summary>
    public abstract class DataMigrator<T>
    {
        private IMigratorVersionPersistence versionPersistence;

        protected abstract int MaxVersion { get; }

        public DataMigrator(IMigratorVersionPersistence versionPersistence)
        {
            this.versionPersistence = versionPersistence;
        }

        public void Upgrade()
        {
            if (AlreadyUpToDate()) {
                return;
            }

            if (ShouldMigrate()) {
                Migrate();
            }

            // Not reached if a step or Save throws, so the stored version stays old and the next
            // Upgrade retries the whole migration.
            SetMaxVersion();
        }

        private void Migrate()
        {
            T data = Load();
            // Example: stored version 0 with MaxVersion 1 runs only step 1; a stored version above
            // MaxVersion runs no steps, but the data is still saved and the version reset to
            // MaxVersion.
            for (int version = versionPersistence.Version + 1; version <= MaxVersion; version++)
            {
                try
                {
                    UpgradeToVersion(version, data);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            Save(data);
        }

        public abstract void UpgradeToVersion(int version, T data);

        private void SetMaxVersion()
        {
            versionPersistence.Version = MaxVersion;
        }

        private bool AlreadyUpToDate()
        {
            return versionPersistence.Version == MaxVersion;
        }

        public abstract T Load();

        public abstract void Save(T data);

        public abstract bool ShouldMigrate();
    }
}
