/*
 * Holds the sort order for field cards, read once from the Preferences group when an instance is
 * made and written back as the enum name on every real change, after which ValueChanged fires. A
 * missing stored value, or one whose conversion throws, falls back to ByName.
 */
using System;
using PerpetualEngine;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    public class SchlagSortierung
    {
        static SchlagSortierung.Option GetStoredSchlagSortOption()
        {
            var stored = storage.Get("SchlagkartenSortierung");
            if (stored != null)
            {
                try
                {
                    return stored.ToEnum<SchlagSortierung.Option>();
                }
                catch (Exception)
                {
                }
            }
            return SchlagSortierung.Option.ByName;
        }

        Option value = GetStoredSchlagSortOption();
        public Option Value
        {
            get { return value; }
            set
            {
                // Assigning the current value again skips both the storage write and the event.
                if (this.value == value)
                    return;

                this.value = value;

                storage.Put("SchlagkartenSortierung", value.ToString());
                ValueChanged(value);
            }
        }

        static SimpleStorage storage = SimpleStorage.EditGroup("Preferences");

        public enum Option
        {
            ByName,
            ByNumber,
        }

        public event Action<Option> ValueChanged = a => { };
    }
}
