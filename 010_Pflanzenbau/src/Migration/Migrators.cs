/*
 * Migrators for stored management data and field cards. Each declares the highest version it knows
 * in MaxVersion and handles each version step in a switch inside UpgradeToVersion. The management
 * migrator loads the data through the persistence, adds all units at version 1 and saves the
 * result as JSON. The field-card migrator runs the base steps first and rebuilds fruit names at
 * version 2.
 */
using System.Linq;
using ManagementBase;
using ManagementBase.Data;
using ManagementBase.DataLoading;
using ManagementBase.Migration;
using Newtonsoft.Json;
using Pflanzenbau.Data;

namespace Pflanzenbau.Migration
{
    public class ManagementMigrator : DataMigrator<ManagementData>
    {
        private IManagementDataPersistence persistence;

        public ManagementMigrator(IMigratorVersionPersistence versionPersistence, IManagementDataPersistence persistence)
            : base(versionPersistence)
        {
            this.persistence = persistence;
        }

        /// <summary>
        /// Migration only runs when management data has been stored.
        /// </summary>
        public override bool ShouldMigrate()
        {
            return this.persistence.HasManagementData;
        }

        public override ManagementData Load()
        {
            // The cast yields null if the loaded object is not ManagementData.
            return (this.persistence.OpenFromFile() as ManagementData);
        }

        public override void Save(ManagementData data)
        {
            // The whole object is serialized to JSON and written back as the master data.
            string value = JsonConvert.SerializeObject(data);
            persistence.StoreStammdaten(value);
        }

        public override void UpgradeToVersion(int version, ManagementData data)
        {
            switch (version)
            {
                case 1:
                    // Load yields null for an unreadable file; the app then starts without it.
                    if (data != null)
                        FenriNiaToStammdatenConverter.AddAllUnits(data);
                    break;
            }
        }

        /// <summary>
        /// When this number is raised, a matching case must be added to UpgradeToVersion.
        /// </summary>
        protected override int MaxVersion
        {
            get { return 1; }
        }
    }

    public class FieldCardMigrator : KarteiMigrator
    {
        public FieldCardMigrator(IMigratorVersionPersistence versionPersistence, IFieldCardPersistence fieldCardPersistence)
            : base(versionPersistence, fieldCardPersistence)
        {
        }

        protected override int MaxVersion
        {
            get { return 2; }
        }

        public override void UpgradeToVersion(int version, Kartei data)
        {
            // Steps defined by the base class for the same version run before the ones here.
            base.UpgradeToVersion(version, data);

            switch (version)
            {
                case 2:
                    // The cast yields null for a card index that is not a Schlagkartei, and
                    // UpdateFruits then does nothing.
                    UpdateFruits(data as Schlagkartei);
                    break;
            }
        }

        private void UpdateFruits(Schlagkartei kartei)
        {
            // Null when the stored file cannot be read (OpenFromFile reports it).
            if (kartei == null)
                return;
            // Builds the distinct, sorted list of the cards' fruit summaries; the summaries
            // "Weizen", "Mais", "Weizen" give ["Mais", "Weizen"].
            kartei.Früchte = kartei.Karten.Select(k => k.aktuelleFrüchteSummary).Distinct().OrderBy(f => f).ToList();
            foreach (var karte in kartei.Karten)
            {
                // Renames a card's first fruit to its summary, but only when the card has fruits
                // and the summary is not empty.
                if (karte.AktuelleFrüchte.Any() && !string.IsNullOrEmpty(karte.aktuelleFrüchteSummary))
                {
                    karte.AktuelleFrüchte[0].Name = karte.aktuelleFrüchteSummary;
                }
            }
        }
    }
}
