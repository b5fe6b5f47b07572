/*
 * Builds the login form for the server connection and, when test servers are toggled on, extra
 * fields for the server URL, a pickable server list and saved logins. Tapping the connect button
 * sets the host from the URL field if it exists. It then checks the entered login with the backend
 * and, only on success, saves it to TesterCredentials, persists the host and authorizes the
 * backend. urlItem stays null until ToggleTestServers runs, and the connect handler and the list
 * actions all depend on that field.
 */
using System;
using System.Collections.Generic;
using BrabeTia;
using BrabeTia.InputForm;
using ManagementBase;
using Pflanzenbau.Backends;

namespace Pflanzenbau.Backend
{
    public class FenriNiaConnectionGroup : ConnectionGroup
    {
        /// <summary>
        /// Null until ToggleTestServers adds the URL field; the connect handler then uses the
        /// default host instead of reading a URL.
        /// </summary>
        TextItem urlItem;
        TextItem usernameEntry;
        TextItem passwordEntry;

        FenriNiaPflanzenbauBackend backend;
        /// <summary>
        /// Tracks whether serverItems are currently inserted, so the toggle button knows whether to
        /// insert or remove them.
        /// </summary>
        bool serverItemsShown;
        List<FormItem> serverItems;
        /// <summary>
        /// Set after the first tap on the saved-credentials button and never cleared, so the saved
        /// logins are added at most once.
        /// </summary>
        bool credentialItemsVisible;
        TesterCredentials testerCredentials;

        string defaultUrl = FenriNiaHost.DefaultValue;

        public FenriNiaConnectionGroup(FenriNiaPflanzenbauBackend backend) : base(ManagementBase.Translate.Anmelden)
        {
            this.backend = backend;
            testerCredentials = new TesterCredentials(backend.Storage);

            usernameEntry = new TextItem(ManagementBase.Translate.Nutzer, false) { Autocorrect = false, Autocapitalize = false };
            passwordEntry = new TextItem(ManagementBase.Translate.Passwort, false) { Autocorrect = false, Autocapitalize = false, IsPassword = true };

            // Builds other than App Store builds start with both login fields prefilled.
            if (!We.Are.AppStore)
            {
                usernameEntry.Value = "testuser";
                passwordEntry.Value = "PASSWORD_PLACEHOLDER";
            }

            var connectButton = new ButtonItem(ManagementBase.Translate.AnmeldungStarten) { Icon = AppIcon.check_dark };
            connectButton.Tapped += OnConnectButtonTapped;
            AddAll(new FormItem[] {
                usernameEntry,
                passwordEntry,
                connectButton
            });

            var registerButton = new ButtonItem(ManagementBase.Translate.Registrieren) { Icon = AppIcon.neuer_user_dark };
            registerButton.Tapped += OpenFenriNiaRegistrationPage;
            // The registration button is only added to the form on Android; on other platforms it
            // is created but not shown.
            if (We.Are.Android)
            {
                Add(registerButton);
            }
        }

        void OpenFenriNiaRegistrationPage()
        {
            UrlOpener.Open("https://app.365fenrinia.com/365FenriNia/dist/index.html#/register");
        }

        async void OnConnectButtonTapped()
        {
            HeaderShowsError = false;
            Header = ManagementBase.Translate.Login;

            if (urlItem != null)
            {
                // Trailing slashes are cut because Configuration builds every URI as Host + path;
                // a host "h/" with path "/x" would otherwise give "h//x".
                backend.Config.Host = urlItem.Value.TrimEnd('/');
            }

            // Only trailing spaces are cut; the trimmed password is the one tested and authorized
            // with.
            var trimmedPassword = passwordEntry.Value?.TrimEnd(' ');
            var authorized = await backend.TestCredentials(usernameEntry.Value, trimmedPassword);

            // On a failed check the header shows the error and nothing is stored or authorized.
            if (!authorized)
            {
                HeaderShowsError = true;
                Header = ManagementBase.Translate.FehlerBeimLogin;
                return;
            }
            // The login is kept with the URL it worked against: the default host when no URL field
            // is shown, otherwise the field's text.
            testerCredentials.Store(usernameEntry.Value, passwordEntry.Value, urlItem == null ? defaultUrl : urlItem.Value);
            FenriNiaHost.Value = backend.Config.Host;
            backend.Authorize(usernameEntry.Value, trimmedPassword);
        }

        void CreateServerliste()
        {
            var servers = testerCredentials.TestServers;
            serverItems = new List<FormItem>();
            foreach (var server in servers)
            {
                // Each test server becomes an entry whose key is the label; tapping it copies the
                // server URL into the URL field and collapses the list again.
                serverItems.Add(new ActionItem(server.Key, () =>
                 {
                     urlItem.Value = server.Value;
                     RemoveServerItems();
                 }, false));
            }
        }

        void AddUrlItems()
        {
            // The URL field starts with the persisted host and is placed first in the group, with
            // the list toggle button right after it at index 1.
            urlItem = new TextItem(ManagementBase.Translate.URL, true, lineCount: 3) { Autocorrect = false, Autocapitalize = false, Value = FenriNiaHost.Value };
            Insert(0, urlItem);
            CreateServerliste();
            var serverListToggleButton = new ButtonItem("Toggle Serverlist");
            serverListToggleButton.Tapped = () =>
            {
                if (serverItemsShown)
                {
                    RemoveServerItems();
                }
                else
                {
                    AddServerItems(serverListToggleButton);
                }
            };
            Insert(1, serverListToggleButton);
        }

        void AddServerItems(FormItem addAfterThisItem)
        {
            // The list goes directly below the given item; IndexOf returns -1 for an item not in
            // the group, which puts the list at index 0.
            var firstIndex = checked(IndexOf(addAfterThisItem) + 1);
            InsertRange(firstIndex, serverItems);
            serverItemsShown = true;
        }

        void RemoveServerItems()
        {
            // Removes the same item instances that AddServerItems inserted, so the list can be
            // shown and hidden repeatedly.
            RemoveAll(serverItems);
            serverItemsShown = false;
        }

        void AddCredentialSelection()
        {
            var credentialButton = new ButtonItem("Show Saved Credentials");
            credentialButton.Tapped = CredentialsButtonTapped;
            Add(credentialButton);
        }

        void CredentialsButtonTapped()
        {
            if (!credentialItemsVisible) AddCredentialItems();
            credentialItemsVisible = true;
        }

        void AddCredentialItems()
        {
            var accounts = testerCredentials.GetLoginCredentials();

            // Each saved login is keyed by user name; its value pairs the password (Item1) with
            // the URL (Item2), and tapping the entry fills all three fields.
            foreach (var credential in accounts)
            {
                Add(new ActionItem(credential.Key, () =>
                 {
                     usernameEntry.Value = credential.Key;
                     passwordEntry.Value = credential.Value.Item1;
                     // urlItem is set here because these entries are only created through
                     // ToggleTestServers, which adds the URL field first.
                     urlItem.Value = credential.Value.Item2;
                 }, false));
            }
        }

        public override void ToggleTestServers()
        {
            // Runs only once: after the URL field exists, later calls leave the form unchanged.
            if (urlItem == null)
            {
                AddUrlItems();
                AddCredentialSelection();
            }
        }
    }
}
