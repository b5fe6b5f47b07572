/*
 * Stores one user message string per app version in the "UserMessage" storage group; reading a
 * version that has nothing stored yields an empty string.
 */
using PerpetualEngine.Storage;

namespace Pflanzenbau
{
    public class UserInformationPersistence
    {
        string appVersion;
        SimpleStorage storage;

        public UserInformationPersistence(string appVersion)
        {
            this.appVersion = appVersion;
            this.storage = SimpleStorage.EditGroup("UserMessage");
        }

        public string Value {
            get { return storage.Get(appVersion, ""); }
            set { storage.Put(appVersion, value); }
        }
    }
}
