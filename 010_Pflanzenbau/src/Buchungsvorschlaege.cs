/*
 * Persists an on/off switch for booking suggestions in a storage group named after the class; an
 * unset value counts as on.
 */
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    public class Buchungsvorschlaege
    {
        private static SimpleStorage storage = SimpleStorage.EditGroup(nameof(Buchungsvorschlaege));

        public static bool IsActive
        {
            get => storage.Get(nameof(Buchungsvorschlaege), true);
            set => storage.Put(nameof(Buchungsvorschlaege), value);
        }
    }
}
