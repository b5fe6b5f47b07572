/*
 * Keeps the backend base address in a key-value storage group and falls back to a default that
 * depends on the build when no address is stored. Value reads and writes one key, and Reset
 * deletes that key so the default applies again.
 */
using BrabeTia;
using PerpetualEngine.Storage;
using System;
using System.Net.NetworkInformation;

namespace Pflanzenbau.Backends
{
    public static class FenriNiaHost
    {
        private const string urlKey = "URL";
        private static SimpleStorage storage = SimpleStorage.EditGroup("FenriNiaBackend");

        public static string Value
        {
            get { return storage.Get(urlKey, DefaultValue); }
            set { storage.Put(urlKey, value); }
        }

        public static void Reset()
        {
            storage.Delete(urlKey);
        }

        public static bool IsProductionUrl(string url)
        {
            // Only the host names are compared, so a production host with a different path or
            // scheme still counts as production; a relative or malformed url makes the Uri
            // constructor throw.
            return new Uri(url).Host == new Uri(ProductionValue).Host;
        }

        public static string DefaultValue
        {
            get
            {
                // App store builds default to production and every other build defaults to the
                // test server.
                if (We.Are.AppStore) return ProductionValue;
                return TestValue;
            }
        }

        /// <summary>Address of the test server, the default of all builds but the app store's.</summary>
        public static string TestValue = "https://test-api.backend.example";

        static string ProductionValue { get { return "https://api.backend.example"; } }
    }
}
