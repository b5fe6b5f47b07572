/*
 * Migrates the stored Kartei index to version 1, whose only step repairs null lists via
 * CheckNullList. Data is read and deserialized through the field-card persistence and written back
 * as Json.NET output with default settings. Migration is attempted only when the index file
 * exists.
 */
using ManagementBase.DataLoading;
using Newtonsoft.Json;

namespace ManagementBase.Migration
{
    public class KarteiMigrator : DataMigrator<Kartei>
    {
        private IFieldCardPersistence fieldCardPersistence;

        public KarteiMigrator(
            IMigratorVersionPersistence versionPersistence,
            IFieldCardPersistence fieldCardPersistence) : base(versionPersistence)
        {
            this.fieldCardPersistence = fieldCardPersistence;
        }

        protected override int MaxVersion => 1;

        public override Kartei Load()
        {
            // May return null when reading or deserializing fails; step 1 then does nothing,
            // because CheckNullList returns early for null.
            return fieldCardPersistence.OpenFromFile();
        }

        public override void Save(Kartei data)
        {
            fieldCardPersistence.StoreKartei(JsonConvert.SerializeObject(data));
        }

        public override bool ShouldMigrate()
        {
            return fieldCardPersistence.HasKartei;
        }

        public override void UpgradeToVersion(int version, Kartei data)
        {
            switch (version)
            {
                case 1:
                    FieldCardPersistence.CheckNullList(data, "kartei");
                    break;
                default:
                    break;
            }
        }
    }
}
