/*
 * Saves logins used against non-production servers and offers a fixed table of named server
 * addresses. Credentials are kept in the given storage under one key, as a dictionary from user
 * name to a (password, url) pair.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using PerpetualEngine.Storage;
using Pflanzenbau.Backends;

namespace Pflanzenbau.Backends
{
    public class TesterCredentials
    {
        private readonly SimpleStorage storage;
        /// <summary>
        /// Read once when the object is created, so the "default" entry follows the build type at
        /// that moment.
        /// </summary>
        private string defaultUrl = FenriNiaHost.DefaultValue;
        private readonly string credentialsStorageId = "Credentials";

        public TesterCredentials(SimpleStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// A new dictionary is built on every read, so changes a caller makes to it are not kept.
        /// </summary>
        public Dictionary<string, string> TestServers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "PROD", "https://api.backend.example/"},
                    { "PROD_2", "https://aws-api.backend.example/"},
                    { "PREPROD", "https://pp-api.backend.example/"},
                    { "TEST", "https://test-api.backend.example/"},
                    { "CI", "https://citest-api.backend.example/" },
                    { "PREVIEW", "https://preview-api.backend.example/" },
                    { "USERDATA", "https://userdata-api.backend.example/" }, 
                    { "default", defaultUrl },
                };
            }
        }

        public void Store(string username, string password, string url)
        {
            // Logins for the production host are never saved.
            if (FenriNiaHost.IsProductionUrl(url)) return;

            var lastCredentials = GetLoginCredentials();
            // Only the first login per user name is kept; a later call with a new password or url
            // for the same name changes nothing.
            if (!lastCredentials.ContainsKey(username))
            {
                lastCredentials.Add(username, Tuple.Create(password, url));
                storage.Put(credentialsStorageId, lastCredentials);
            }
        }
        
        public Dictionary<string, Tuple<string, string>> GetLoginCredentials()
        {
            // Returns a new empty dictionary when nothing has been stored yet.
            return storage.Get(credentialsStorageId, new Dictionary<string, Tuple<string, string>>());
        }
    }
}
