/*
 * Keeps a user name and password in memory and stores them in a Xamarin.Auth account store, using
 * the account name as the service id and putting the password in the account's properties. One
 * constructor loads the stored pair and the other saves a new pair at once.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using BrabeTia;
using PerpetualEngine.Storage;
using Xamarin.Auth;

namespace ManagementBase.Backends
{
    public class FenriNiaCredentials : PasswordStoreBase
    {
        public string Username {
            get;
            private set;
        }

        public string Password {
            get;
            private set;
        }
        private string accountname;

        public FenriNiaCredentials (string accountname)
        {
            this.accountname = accountname;
            LoadCredentials();
        }

        public FenriNiaCredentials(string accountname, string username, string passwort)
        {
            this.accountname = accountname;
            SaveCredentials(username, passwort);
        }

        public bool IsAuthorized {
            // Both values must be non-empty.
            get { return !String.IsNullOrEmpty (Username) && !String.IsNullOrEmpty (Password); }
        }

        public void SaveCredentials(string username, string password)
        {
            Username = username;
            Password = password;

            // The password is stored under the key "password", which LoadCredentials reads back.
            var myAccount = new Account(username, new Dictionary<string, string>{{"password", password}});
            var store = CreateStore();
            store.Save(myAccount, accountname);
        }

        public void LoadCredentials ()
        {
            var accounts = CreateStore().FindAccountsForService(accountname);
            // When several accounts are stored, the last one with a non-empty password wins. If
            // none has one, the properties keep their current values, which are null after the
            // loading constructor.
            foreach (var item in accounts)
            {
                var passwort = item.Properties ["password"];
                if(!String.IsNullOrEmpty(passwort))
                {
                    Password = passwort;
                    Username = item.Username;
                }
            }
        }

        /// <summary>
        /// Clears the in-memory pair and deletes every stored account for the service name passed
        /// in, which may differ from the name given to the constructor.
        /// </summary>
        public void DeleteCredentials(string accountname)
        {
            Username = null;
            Password = null;

            var store = CreateStore ();

            foreach(var account in store.FindAccountsForService(accountname))
            {
                store.Delete(account, accountname);
            }
        }

        public void ChangePassword (string newPassword)
        {
            // Keeps the current user name and overwrites the stored account with the new password.
            SaveCredentials(Username, newPassword);
        }
    }
}
