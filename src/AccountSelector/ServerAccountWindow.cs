/*
 * A WPF window lets the user choose an IRC network and an account for it, add, edit or delete
 * either one, and type a channel name. On load, RefreshAll fills the server combo from the servers
 * model. The account combo is then filled from the credential store for the selected network, and
 * LoadAccounts adds a separator and an add-new entry after the real accounts. Selection handlers
 * keep selectedAccount, previousAccount and activeAccount in step with the two combos. The Closed
 * handler runs SaveSelection whether or not OK was pressed, which writes the channel, account and
 * server into the shared network state and the config file, and only then tells the owner the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AccountSelector {
    public sealed partial class ServerAccountWindow : System.Windows.Window {
        /// <summary>
        /// Set only by OnOkClick, after the channel name passes validation, and passed to the owner
        /// in OnWindowClosed.
        /// </summary>
        private bool dialogAccepted;

        /// <summary>
        /// Items source of the account combo: the network's accounts in store order, then a
        /// separator and an add-new entry. The edit and delete code index this list with the
        /// combo's SelectedIndex, so the two must stay aligned.
        /// </summary>
        private System.Collections.Generic.List<CredentialItem> accountItems;

        /// <summary>
        /// The account picked in the combo. It is null while the add-new entry is chosen or nothing
        /// is selected.
        /// </summary>
        private CredentialItem selectedAccount;

        /// <summary>
        /// Saved when the add-new entry is picked, so that a cancelled add dialog can restore the
        /// earlier choice.
        /// </summary>
        private CredentialItem previousAccount;

        /// <summary>
        /// The list item whose ID and login match the network state, set by FindActiveAccount or
        /// SetActiveAccount.
        /// </summary>
        private CredentialItem activeAccount;

        /// <summary>
        /// Holds the combo text box that OnAccountTextChanged last made read-only.
        /// </summary>
        private System.Windows.Controls.TextBox editedTextBox;

        /// <summary>
        /// Created in OnWindowLoaded with a 750 ms interval and stopped in OnWindowClosed.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer refreshTimer;

        public ServerAccountWindow() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds the account entries for one network from the credential store. Returns null only
        /// when the store is null, and then currentItem stays null. currentItem becomes the first
        /// record whose ID equals the AccountId of the network state, so it is found only when that
        /// value names an account on this network.
        /// </summary>
        public static System.Collections.Generic.List<CredentialItem> BuildAccountList(string networkName, AccountStore store, out CredentialItem currentItem) {
            CredentialItem item;

            int currentId = 0;

            currentItem = null;
            if (store == null) {
                return null;
            }

            // The store's indexer yields a SortedDictionary value collection, so records arrive in
            // ascending key order.
            System.Collections.Generic.SortedDictionary<int, AccountRecord>.ValueCollection records = store[networkName];

            // Read once, before the loop, so every record is compared against the same current ID.
            currentId = AppRuntime.GetNetworkState().AccountId;

            System.Collections.Generic.List<CredentialItem> items = new System.Collections.Generic.List<CredentialItem>();
            foreach (AccountRecord record in records) {
                item = new CredentialItem();

                // If setting a field throws, the empty catch swallows it before Add, so that
                // record is left out and the remaining records still load.
                try {
                    item.ID = record.Id;
                    item.LoginID = record.Lid;
                    item.Mnemonic = record.Mnemonic;
                    item.Pwd = record.Pwd;
                    item.ItemType = AccountListItemKind.Account;
                    item.bSavePwd = record.Storepass;
                    items.Add(item);
                    if (currentItem == null && currentId == item.ID) {
                        currentItem = item;
                    }
                } catch { }
                item = null;
            }
            return items;
        }

        /// <summary>
        /// Linear scan that returns the first index whose name matches, or -1. string.Compare here
        /// is case-sensitive, unlike the case-insensitive match in OnEditServerClick.
        /// </summary>
        private int FindServerIndex(System.Collections.Generic.List<sabertooth.Models.IRCmServerInfo> servers, string networkName) {
            for (int index = 0; index < servers.Count; index++) {
                if (string.Compare(servers[index].NetworkServerName, networkName) == 0) {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Copies one server's name, profile URL, message rate, oper flag and addresses into the
        /// shared network state. A null server, or one with no socket addresses, resets the state
        /// instead: empty name and URL, no sockets, 10 messages per second, and not oper.
        /// </summary>
        private void ApplyServer(sabertooth.Models.IRCmServerInfo server) {
            NetworkState state = AppRuntime.GetNetworkState();
            if (server != null && server.SocketAddr.Count > 0) {
                state.NetworkName = server.NetworkServerName;
                state.ProfileBaseUrl = server.ProfileBaseURL;
                state.IrcMessagesPerSec = server.IRCMessagesPerSec;
                state.IsOper = server.IsOper;
                // An existing socket list is cleared and refilled rather than replaced, so the
                // state keeps the same list object.
                if (state.Sockets == null) {
                    state.Sockets = new System.Collections.Generic.List<ServerEntry>();
                } else {
                    state.Sockets.Clear();
                }
                foreach (sabertooth.Models.SocketAddrInfo address in server.SocketAddr) {
                    state.Sockets.Add(new ServerEntry { Host = address.DomainOrIP, Port = address.Port });
                }
                // Called only after the list is refilled, so it works on the new addresses.
                state.PickRandomSocket();
            } else {
                state.NetworkName = string.Empty;
                state.ProfileBaseUrl = string.Empty;
                state.Sockets = null;
                state.IrcMessagesPerSec = 10;
                state.IsOper = false;
            }
            // Runs in both branches, so after a reset the servers model saves an empty current
            // network name.
            AppRuntime.GetServersModel().CurrentNetworkName = state.NetworkName;
            AppRuntime.RaiseLifecycle();
            AppRuntime.GetServersModel().SaveToFile(null);
        }

        private void LoadServers() {
            sabertooth.Models.IRCmServersModel model = AppRuntime.GetServersModel();
            // From here on, this window treats the server combo's SelectedValue as the network
            // name.
            this.serverComboBox.ItemsSource = model.Servers;
            if (this.serverComboBox.Items.Count > 0) {
                // Index 0 is a fallback. Setting SelectedValue to the saved name then moves the
                // selection. Each change raises OnServerSelectionChanged, which reloads the
                // accounts.
                this.serverComboBox.SelectedIndex = 0;
            }
            this.serverComboBox.SelectedValue = model.CurrentNetworkName;
            this.UpdateServerButtons();
        }

        private void LoadAccounts(string networkName) {
            AccountStore store = AppRuntime.GetCredentials();
            // A missing store or a blank network name, for example when no server is selected,
            // clears the account combo instead.
            if (store != null && !string.IsNullOrWhiteSpace(networkName)) {
                // The out argument writes selectedAccount directly, so it holds the network
                // state's current account before the combo is filled.
                this.accountItems = ServerAccountWindow.BuildAccountList(networkName, store, out this.selectedAccount);
                CredentialItem currentItem = this.selectedAccount;
                // Must run after accountItems is assigned, because FindActiveAccount searches that
                // list.
                this.activeAccount = this.FindActiveAccount();
                // The separator and the add-new entry go after all the accounts, so account
                // positions start at 0. AddAccount inserts new accounts just before these two
                // entries.
                this.accountItems.Add(new CredentialItem { LoginID = StringResolver.LookupString(-2025523390), ItemType = AccountListItemKind.Separator });
                this.accountItems.Add(new CredentialItem { LoginID = StringResolver.LookupString(-2025536188), ItemType = AccountListItemKind.AddNewAccountLabel });
                this.accountComboBox.ItemsSource = this.accountItems;
                // The new source and index 0 raise OnAccountSelectionChanged, which replaces
                // selectedAccount; the current account found above is put back over that fallback
                // before SelectCurrentAccount below sets the final selection.
                if (this.accountComboBox.Items.Count > 0) {
                    this.accountComboBox.SelectedIndex = 0;
                }
                this.selectedAccount = currentItem ?? this.selectedAccount;
            } else {
                // ItemsSource is set to null first because WPF throws when Items is cleared while
                // an ItemsSource is in use.
                this.accountComboBox.ItemsSource = null;
                this.accountComboBox.Items.Clear();
            }
            this.SelectCurrentAccount();
        }

        /// <summary>
        /// Does nothing when the config file is missing. Otherwise the config is loaded before the
        /// accounts and is written back as loaded, but only when no active account was found. In
        /// that case SetActiveAccount has cleared the account fields in the network state.
        /// </summary>
        private void LoadAccountsFromConfig() {
            if (System.IO.File.Exists((string)AppRuntime.ConfigFile)) {
                sabertooth.Models.ConfigModel config = ConfigStorage.Load<sabertooth.Models.ConfigModel>((string)AppRuntime.ConfigFile, true);
                string networkName = this.serverComboBox.SelectedValue as string;
                this.LoadAccounts(networkName);
                if (this.activeAccount == null) {
                    this.SetActiveAccount(null);
                    ConfigStorage.Save((string)AppRuntime.ConfigFile, config);
                }
            }
        }

        /// <summary>
        /// Servers load first, so the account load can read the selected network name. The OK
        /// button is checked last, once both selections are settled.
        /// </summary>
        private void RefreshAll() {
            this.LoadServers();
            this.LoadAccountsFromConfig();
            this.UpdateOkButton();
        }

        /// <summary>
        /// The new account's ID comes from the store, and the account is inserted at index ID - 1.
        /// For example, with IDs 1 and 2 the store gives 3 and the item goes to index 2, just
        /// before the separator. Every lower ID is in use, so the list stays in ID order.
        /// </summary>
        private void AddAccount(CredentialItem account) {
            // With no server selected, an error box is shown and neither the list nor the store
            // changes.
            if (this.serverComboBox.SelectedIndex == -1) {
                System.Windows.MessageBox.Show(StringResolver.LookupString(-2025536214), StringResolver.LookupString(-2025536254), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }
            string networkName = this.serverComboBox.SelectedValue as string;
            int newId = AppRuntime.GetCredentials().NextAccountId(networkName);
            account.ID = newId;
            AccountRecord record = new AccountRecord { Id = account.ID, Lid = account.LoginID, Pwd = account.Pwd, Storepass = account.bSavePwd, Mnemonic = account.Mnemonic };
            // The list is updated before the store adds and saves the record, so the combo can
            // show the new account as soon as it is selected.
            this.accountItems.Insert(newId - 1, account);
            AppRuntime.GetCredentials().AddAccount(networkName, record);
            AppRuntime.GetCredentials().Save();
        }

        private void ShowAddAccountDialog() {
            LoginWindow loginWindow = new LoginWindow {
                Owner = this
            };
            // Credentials is read after the dialog returns, so it holds what the user entered, or
            // null.
            bool? result = loginWindow.ShowDialog();
            CredentialItem account = loginWindow.Credentials;
            loginWindow.Close();
            if (account != null) {
                bool? accepted = result;
                // True only when the dialog returned true. Both false and null count as cancel.
                if (accepted.GetValueOrDefault() == true && accepted.HasValue) {
                    this.AddAccount(account);
                    // Selecting the new item raises OnAccountSelectionChanged for an Account
                    // entry, and that handler keeps selectedAccount equal to it.
                    this.accountComboBox.SelectedItem = this.selectedAccount = account;
                    return;
                }
            }
            // On cancel, the combo moves off the add-new entry. It goes back to selectedAccount
            // when the dialog came from the add button, or else to previousAccount saved when the
            // entry was picked. If both are null, the combo stays where it is.
            if (this.selectedAccount != null) {
                this.accountComboBox.SelectedItem = this.selectedAccount;
                return;
            }
            if (this.previousAccount != null) {
                this.accountComboBox.SelectedItem = this.selectedAccount = this.previousAccount;
            }
        }

        private void UpdateAccount(CredentialItem account) {
            if (this.serverComboBox.SelectedIndex == -1) {
                System.Windows.MessageBox.Show(StringResolver.LookupString(-2025536214), StringResolver.LookupString(-2025536254), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }
            string networkName = this.serverComboBox.SelectedValue as string;
            // The record keeps the account's existing ID, so the store's update finds the same
            // entry. The store is saved only when it reports success.
            AccountRecord record = new AccountRecord { Id = account.ID, Lid = account.LoginID, Pwd = account.Pwd, Storepass = account.bSavePwd, Mnemonic = account.Mnemonic };
            if (AppRuntime.GetCredentials().UpdateAccount(networkName, record.Id, record)) {
                AppRuntime.GetCredentials().Save();
            }
        }

        private void ShowEditAccountDialog() {
            LoginWindow loginWindow = new LoginWindow();
            loginWindow.Owner = this;
            int selectedIndex = this.accountComboBox.SelectedIndex;
            // Returns before the dialog is shown when nothing is selected.
            if (selectedIndex == -1) {
                return;
            }
            // The dialog is given the list item found at the combo's index, which relies on
            // accountItems and the combo staying aligned.
            loginWindow.Credentials = this.accountItems[selectedIndex];
            bool? result = loginWindow.ShowDialog();
            loginWindow.Close();
            bool? accepted = result;
            if (accepted.GetValueOrDefault() == true && accepted.HasValue) {
                this.UpdateAccount(loginWindow.Credentials);
                // The store is updated first. Then the item redraws itself and the combo re-reads
                // the list.
                loginWindow.Credentials.RefreshDisplay();
                this.RefreshAccountList();
            }
        }

        private void DeleteSelectedAccount() {
            if (this.serverComboBox.SelectedIndex == -1) {
                System.Windows.MessageBox.Show(StringResolver.LookupString(-2025536214), StringResolver.LookupString(-2025536254), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                return;
            }
            string networkName = this.serverComboBox.SelectedValue as string;
            if (System.Windows.MessageBox.Show(StringResolver.LookupString(-2025536022), StringResolver.LookupString(-2025536033), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.OK) {
                int selectedIndex = this.accountComboBox.SelectedIndex;
                if (selectedIndex == -1) {
                    return;
                }
                // The ID is read before RemoveAt, because the store removal needs it once the item
                // is gone from the list.
                int accountId = this.accountItems[selectedIndex].ID;
                this.accountItems.RemoveAt(selectedIndex);
                // When selectedAccount is the active account, the account fields in the network
                // state are cleared so they do not name a deleted account.
                if (this.selectedAccount == this.activeAccount) {
                    this.SetActiveAccount(null);
                }
                this.selectedAccount = null;
                // The store is saved only when it reports that the record was removed.
                if (AppRuntime.GetCredentials().RemoveAccount(networkName, accountId)) {
                    AppRuntime.GetCredentials().Save();
                }
                this.RefreshAccountList();
            }
        }

        private void OnWindowClosed(object sender, System.EventArgs e) {
            // The owner is looked up before saving, and it is notified only if it is a
            // MainWindow2.
            MainWindow2 owner = this.Owner as MainWindow2;
            this.refreshTimer.Stop();
            // Runs on every close, Cancel included, so the current choices are always committed
            // before the owner is told whether OK was pressed.
            this.SaveSelection();
            if (owner != null) {
                owner.OnDialogClosed(this.dialogAccepted);
            }
        }

        private bool IsValidChannelName(string channelName) {
            // The pattern comes from a resource string. Regex.IsMatch succeeds on a match anywhere
            // in the text unless the pattern anchors itself.
            return Regex.IsMatch(channelName, StringResolver.LookupString(-2025536069));
        }

        private void OnWindowLoaded(object sender, System.Windows.RoutedEventArgs e) {
            // The combos are filled before the saved channel name is put in the text box.
            this.RefreshAll();
            this.channelTextBox.Text = AppRuntime.CurrentChannelName;
            this.refreshTimer = new System.Windows.Threading.DispatcherTimer();
            this.refreshTimer.Tick += this.OnRefreshTimerTick;
            this.refreshTimer.Interval = TimeSpan.FromMilliseconds(750.0);
            this.refreshTimer.Start();
        }

        private void OnRefreshTimerTick(object sender, System.EventArgs e) { }

        private void UpdateServerButtons() {
            if (this.serverComboBox.SelectedIndex == -1 || this.serverComboBox.SelectedItem == null) {
                // Edit and delete are enabled together, and only with a real selection.
                // OnEditServerClick relies on this because it indexes the list with SelectedIndex.
                this.editServerButton.IsEnabled = (this.deleteServerButton.IsEnabled = false);
            } else {
                this.editServerButton.IsEnabled = (this.deleteServerButton.IsEnabled = true);
            }
            // The server list is a plain List, so the combo re-reads it here to show servers that
            // were added or removed.
            this.serverComboBox.Items.Refresh();
        }

        private void UpdateAccountButtons() {
            if (this.accountComboBox.SelectedIndex == -1 || this.accountComboBox.SelectedItem == null) {
                this.editAccountButton.IsEnabled = (this.deleteAccountButton.IsEnabled = false);
                return;
            }
            this.editAccountButton.IsEnabled = (this.deleteAccountButton.IsEnabled = true);
        }

        private void UpdateOkButton() {
            bool enabled = true;
            // OK is enabled only when both the network name and the account combo's selected value
            // are non-blank text.
            string networkName = this.serverComboBox.SelectedValue as string;
            string accountValue = string.Empty;
            if (this.accountComboBox.SelectedValue != null) {
                accountValue = this.accountComboBox.SelectedValue.ToString();
            }
            if (string.IsNullOrWhiteSpace(networkName)) {
                enabled = false;
            }
            if (string.IsNullOrWhiteSpace(accountValue)) {
                enabled = false;
            }
            this.okButton.IsEnabled = enabled;
        }

        private void UpdateButtons() {
            this.UpdateAccountButtons();
            this.UpdateOkButton();
        }

        /// <summary>
        /// Looks for an account matching both the AccountId and the LoginId held in the network
        /// state. A zero ID or an empty login means no active account.
        /// </summary>
        private CredentialItem FindActiveAccount() {
            if (AppRuntime.GetNetworkState().AccountId != 0 && !string.IsNullOrEmpty(AppRuntime.GetNetworkState().LoginId)) {
                int accountId = AppRuntime.GetNetworkState().AccountId;
                string loginId = AppRuntime.GetNetworkState().LoginId;
                // Returns the first match in list order. Separator and add-new entries never get
                // an ID here, and a zero accountId never reaches this loop.
                foreach (CredentialItem item in this.accountItems) {
                    if (item.ID == accountId && item.LoginID == loginId) {
                        CredentialItem found = item;
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the account's ID, login, password and mnemonic into the shared network state.
        /// With null, they become 0 and empty strings, which FindActiveAccount reads as no active
        /// account.
        /// </summary>
        private void SetActiveAccount(CredentialItem account) {
            if (account != null) {
                AppRuntime.GetNetworkState().AccountId = account.ID;
                AppRuntime.GetNetworkState().LoginId = account.LoginID;
                AppRuntime.GetNetworkState().Password = account.Pwd;
                AppRuntime.GetNetworkState().Mnemonic = account.Mnemonic;
            } else {
                AppRuntime.GetNetworkState().AccountId = 0;
                AppRuntime.GetNetworkState().LoginId = string.Empty;
                AppRuntime.GetNetworkState().Password = string.Empty;
                AppRuntime.GetNetworkState().Mnemonic = string.Empty;
            }
            this.activeAccount = account;
        }

        private void SaveSelection() {
            // The channel changes only when the text differs and passes the pattern. Invalid text
            // typed before Cancel therefore leaves the stored channel unchanged.
            if (AppRuntime.CurrentChannelName != this.channelTextBox.Text && this.IsValidChannelName(this.channelTextBox.Text)) {
                AppRuntime.CurrentChannelName = this.channelTextBox.Text;
            }
            string networkName = this.serverComboBox.SelectedValue as string;
            NetworkEntry network = AppRuntime.GetCredentials().FindNetwork(networkName);
            // The selection is re-read from the combo, so whatever the combo shows at close
            // becomes the active account.
            this.selectedAccount = (this.accountComboBox.SelectedItem as CredentialItem);
            this.SetActiveAccount(this.selectedAccount);
            sabertooth.Models.ConfigModel config = ConfigStorage.Load<sabertooth.Models.ConfigModel>((string)AppRuntime.ConfigFile, true);
            if (network != null) {
                // The network in the credential store records the chosen account ID, or 0 when
                // none is selected.
                network.SetSelectedAccountId((this.selectedAccount != null) ? this.selectedAccount.ID : 0);
                config.CurrentNetwork = network.NetworkName;
                // ApplyServer also saves the servers model, so closing writes both files.
                this.ApplyServer(this.serverComboBox.SelectedItem as sabertooth.Models.IRCmServerInfo);
            } else {
                config.CurrentNetwork = string.Empty;
                // When the selected name has no network in the credential store, the network state
                // is reset and the config's current network is emptied.
                this.ApplyServer(null);
            }
            config.CurrentChannelName = AppRuntime.CurrentChannelName;
            if (AppRuntime.ConfigFile != null) {
                ConfigStorage.Save((string)AppRuntime.ConfigFile, config);
            }
        }

        /// <summary>
        /// Selects the selected account's own item. Without a selected account, the selection is
        /// cleared.
        /// </summary>
        private void SelectCurrentAccount() {
            if (this.selectedAccount != null) {
                this.accountComboBox.SelectedItem = this.selectedAccount;
            } else {
                this.accountComboBox.SelectedIndex = -1;
            }
            this.UpdateButtons();
        }

        private void RefreshAccountList() {
            // accountItems is a plain List with no change notifications, so after edits and
            // deletes the combo must be told to re-read it.
            this.accountComboBox.Items.Refresh();
        }

        private void OnServerSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            sabertooth.Models.IRCmServerInfo server = null;
            if (this.serverComboBox.SelectedItem != null) {
                server = (this.serverComboBox.SelectedItem as sabertooth.Models.IRCmServerInfo);
            }
            // A cleared server selection passes a null name, which LoadAccounts treats as no
            // network and clears the account combo.
            this.LoadAccounts(server?.NetworkServerName);
            this.UpdateServerButtons();
        }

        private void OnAccountSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            CredentialItem item = null;
            if (this.accountComboBox.SelectedItem != null) {
                item = (this.accountComboBox.SelectedItem as CredentialItem);
            }
            if (this.accountComboBox.SelectedIndex != -1) {
                // Picking a real account stores it. Picking the add-new entry saves the current
                // account and opens the add dialog. Picking the separator changes nothing, so the
                // combo stays on it.
                switch (item.ItemType) {
                case AccountListItemKind.Account:
                    this.selectedAccount = item;
                    this.UpdateButtons();
                    return;
                case AccountListItemKind.AddNewAccountLabel:
                    this.previousAccount = this.selectedAccount;
                    this.selectedAccount = null;
                    this.ShowAddAccountDialog();
                    return;
                default:
                    return;
                }
            } else {
                // A cleared combo also clears selectedAccount, which disables the edit, delete and
                // OK buttons.
                if (this.selectedAccount != null) {
                    this.selectedAccount = null;
                }
                this.UpdateButtons();
            }
        }

        private void OnAccountTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            // When the text changes while a real entry is selected, the text box that raised the
            // event becomes read-only and the combo is greyed.
            if (this.accountComboBox.SelectedIndex != -1 && ((CredentialItem)this.accountComboBox.SelectedItem).ItemType != AccountListItemKind.AddNewAccountLabel) {
                System.Windows.Controls.TextBox textBox = e.OriginalSource as System.Windows.Controls.TextBox;
                this.editedTextBox = textBox;
                textBox.IsReadOnly = true;
                this.accountComboBox.Background = System.Windows.Media.Brushes.LightGray;
            }
            // The event is marked handled in every case, so it stops bubbling past this handler.
            e.Handled = true;
        }

        private void OnDeleteAccountClick(object sender, System.Windows.RoutedEventArgs e) {
            this.DeleteSelectedAccount();
        }

        private void OnAddAccountClick(object sender, System.Windows.RoutedEventArgs e) {
            this.ShowAddAccountDialog();
        }

        private void OnEditAccountClick(object sender, System.Windows.RoutedEventArgs e) {
            this.ShowEditAccountDialog();
        }

        private void OnOkClick(object sender, System.Windows.RoutedEventArgs e) {
            // An invalid channel shows a warning and keeps the window open. dialogAccepted is set
            // only after this check, so OnWindowClosed reports acceptance only for a valid
            // channel.
            if (!this.IsValidChannelName(this.channelTextBox.Text)) {
                System.Windows.MessageBox.Show(StringResolver.LookupString(-2025536116), StringResolver.LookupString(-2025534917), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                return;
            }
            this.dialogAccepted = true;
            this.Close();
        }

        private void OnCancelClick(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }

        private void OnAddServerClick(object sender, System.Windows.RoutedEventArgs e) {
            ServerDialog dialog = new ServerDialog();
            dialog.Owner = this;
            dialog.ShowDialog();
            if (dialog.Result == ServerDialogResult.Cancel) {
                return;
            }
            ConnectionSettings settings = dialog.Settings;
            List<sabertooth.Models.IRCmServerInfo> servers = this.serverComboBox.ItemsSource as List<sabertooth.Models.IRCmServerInfo>;
            // The name search is case-sensitive. Replacing a server means removing the old entry,
            // after the user confirms, and appending the new one at the end.
            int existingIndex = FindServerIndex(servers, settings.NetworkName);
            if (existingIndex >= 0) {
                if (System.Windows.MessageBox.Show(StringResolver.LookupString(-2025534969), StringResolver.LookupString(-2025534761), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Cancel) {
                    return;
                }
                servers.RemoveAt(existingIndex);
            }
            sabertooth.Models.IRCmServerInfo server = new sabertooth.Models.IRCmServerInfo();
            server.NetworkServerName = settings.NetworkName;
            server.IRCMessagesPerSec = settings.MessagesPerSecond;
            server.ProfileBaseURL = settings.GetProfileUrl();
            for (int index = 0; index < settings.servers.Count; index++) {
                sabertooth.Models.SocketAddrInfo address = new sabertooth.Models.SocketAddrInfo {
                    DomainOrIP = settings.servers[index].Host, Port = settings.servers[index].Port
                };
                server.SocketAddr.Add(address);
            }
            server.IsOper = settings.IsOper;
            AppRuntime.GetServersModel().Servers.Add(server);
            AppRuntime.GetServersModel().SaveToFile(null);
            // Selecting by name raises OnServerSelectionChanged, which loads the accounts for the
            // new server and refreshes the server combo.
            this.serverComboBox.SelectedValue = server.NetworkServerName;
        }

        private void OnEditServerClick(object sender, System.Windows.RoutedEventArgs e) {
            ServerDialog dialog = new ServerDialog();
            dialog.Owner = this;
            List<sabertooth.Models.IRCmServerInfo> servers = this.serverComboBox.ItemsSource as List<sabertooth.Models.IRCmServerInfo>;
            // Indexes with SelectedIndex, which is safe only because the edit button is disabled
            // without a selection.
            sabertooth.Models.IRCmServerInfo server = servers[this.serverComboBox.SelectedIndex];
            ConnectionSettings initialSettings = new ConnectionSettings {
                NetworkName = server.NetworkServerName, MessagesPerSecond = server.IRCMessagesPerSec, IsOper = server.IsOper
            };
            initialSettings.SetProfileUrl(server.ProfileBaseURL);
            ConnectionSettings settings = initialSettings;
            // Errors while copying addresses are swallowed, so the dialog may open with only part
            // of the address list.
            try {
                foreach (sabertooth.Models.SocketAddrInfo address in server.SocketAddr) {
                    ServerEntry entry = new ServerEntry();
                    entry.Host = address.DomainOrIP;
                    entry.Port = address.Port;
                    settings.servers.Add(entry);
                }
            } catch { }
            // True only when this server's name equals the network state's name, compared
            // case-sensitively.
            settings.IsEnabled = string.Compare(settings.NetworkName, AppRuntime.GetNetworkState().NetworkName) == 0;
            dialog.Settings = settings;
            // Read from the model by the combo's index, and after confirmation overwritten in
            // place field by field.
            sabertooth.Models.IRCmServerInfo storedServer = AppRuntime.GetServersModel().Servers[this.serverComboBox.SelectedIndex];
            dialog.IsEditMode = true;
            dialog.ShowDialog();
            if (dialog.Result == ServerDialogResult.Cancel) {
                return;
            }
            settings = dialog.Settings;
            storedServer.NetworkServerName = settings.NetworkName;
            storedServer.IRCMessagesPerSec = settings.MessagesPerSecond;
            storedServer.ProfileBaseURL = settings.GetProfileUrl();
            storedServer.SocketAddr.Clear();
            for (int index = 0; index < settings.servers.Count; index++) {
                sabertooth.Models.SocketAddrInfo address = new sabertooth.Models.SocketAddrInfo {DomainOrIP = settings.servers[index].Host, Port = settings.servers[index].Port};
                storedServer.SocketAddr.Add(address);
            }
            storedServer.IsOper = settings.IsOper;
            AppRuntime.GetServersModel().SaveToFile(null);
            // Case-insensitive, unlike the check above. When this is the current network, the
            // state takes the new name, rate, oper flag and the dialog's server list as its
            // Sockets.
            if (string.Compare(settings.NetworkName, AppRuntime.GetNetworkState().NetworkName, true) == 0) {
                NetworkState state = AppRuntime.GetNetworkState();
                state.NetworkName = settings.NetworkName;
                state.Sockets = settings.servers;
                state.IrcMessagesPerSec = settings.MessagesPerSecond;
                state.IsOper = settings.IsOper;
            }
        }

        private void OnDeleteServerClick(object sender, System.Windows.RoutedEventArgs e) {
            if (System.Windows.MessageBox.Show(StringResolver.LookupString(-2025534838), StringResolver.LookupString(-2025534648), System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.OK) {
                List<sabertooth.Models.IRCmServerInfo> servers = this.serverComboBox.ItemsSource as List<sabertooth.Models.IRCmServerInfo>;
                int selectedIndex = this.serverComboBox.SelectedIndex;
                if (selectedIndex == -1) {
                    return;
                }
                // The name is read before removal. Setting SelectedIndex to -1 clears the account
                // combo through OnServerSelectionChanged.
                string networkName = servers[selectedIndex].NetworkServerName;
                servers.RemoveAt(selectedIndex);
                this.serverComboBox.SelectedIndex = -1;
                // The name is then searched again in the shrunken list, and a match at that index
                // is removed from the model's Servers. For example, with [A, B, A] and index 0
                // deleted, the list becomes [B, A], A is found at 1, and the model removes index
                // 1.
                int remainingIndex = FindServerIndex(servers, networkName);
                if (remainingIndex >= 0) {
                    AppRuntime.GetServersModel().Servers.RemoveAt(remainingIndex);
                }
                AppRuntime.GetServersModel().SaveToFile(null);
                // If the current network no longer appears in the list, ApplyServer(null) resets
                // the network state and saves an empty current network.
                if (this.FindServerIndex(servers, AppRuntime.GetNetworkState().NetworkName) == -1) {
                    this.ApplyServer(null);
                }
            }
        }
    }
}
