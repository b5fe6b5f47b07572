/*
 * Persists the user's choice of map destination, Karteikarte or Dokumentation, in the
 * "Preferences" storage group under the key "MapDestination". The value is written as the enum
 * name and parsed back on every read.
 */
using PerpetualEngine;
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    public class MapDestination
    {
        public enum Option
        {
            Karteikarte,
            Dokumentation
        }

        private static SimpleStorage storage = SimpleStorage.EditGroup("Preferences");
        /// <summary>
        /// A missing or unparseable stored value yields Karteikarte instead of throwing.
        /// </summary>
        public static Option Value
        {
            get
            {
                string value = storage.Get("MapDestination");
                if (value != null)
                {
                    try
                    {
                        // Any parse failure is swallowed, so a stale or unknown stored name falls
                        // through to the default below.
                        return value.ToEnum<Option>();
                    }
                    catch (System.Exception)
                    {

                    }
                }
                return Option.Karteikarte;
            }
            set
            {
                storage.Put("MapDestination", value.ToString());
            }
        }
    }
}
