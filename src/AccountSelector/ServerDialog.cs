using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AccountSelector
{
    /// <summary>
    /// Adds or edits one network of the servers file.
    /// </summary>
    public sealed class ServerDialog : Window
    {
        /// <summary>
        /// Stays Cancel unless Accept stores the fields.
        /// </summary>
        public ServerDialogResult Result = ServerDialogResult.Cancel;
        public ConnectionSettings Settings;
        public bool IsEditMode;

        private StackPanel panel = new StackPanel();
        private TextBox nameBox;
        private TextBox rateBox;
        private CheckBox operBox = new CheckBox { Content = "IsOper" };
        private TextBox profileBox;
        private ListBox serverList = new ListBox { Height = 80 };
        private TextBox serverBox;

        public ServerDialog()
        {
            this.Width = 300;
            this.SizeToContent = SizeToContent.Height;
            this.nameBox = this.AddBox("NetworkServerName");
            this.rateBox = this.AddBox("IRCMessagesPerSec");
            this.panel.Children.Add(this.operBox);
            this.profileBox = this.AddBox("ProfileBaseURL");
            this.serverBox = this.AddBox("SocketAddr");
            this.panel.Children.Add(this.serverList);
            // The text is added as it stands; it is checked only on OK.
            this.AddButton("Add", (sender, e) => this.serverList.Items.Add(this.serverBox.Text));
            this.AddButton("Remove", (sender, e) => this.serverList.Items.Remove(this.serverList.SelectedItem));
            this.AddButton("OK", (sender, e) => this.Accept());
            this.AddButton("Cancel", (sender, e) => this.Close());
            this.Content = this.panel;
            // Filled on Loaded, so Settings and IsEditMode must be set before the dialog is shown.
            this.Loaded += (sender, e) => this.Fill();
        }

        private TextBox AddBox(string label)
        {
            TextBox box = new TextBox();
            this.panel.Children.Add(new Label { Content = label });
            this.panel.Children.Add(box);
            return box;
        }

        private void AddButton(string text, RoutedEventHandler click)
        {
            Button button = new Button { Content = text };
            button.Click += click;
            this.panel.Children.Add(button);
        }

        private void Fill()
        {
            // In add mode the fields start empty.
            if (!this.IsEditMode)
            {
                return;
            }
            this.nameBox.Text = this.Settings.NetworkName;
            this.nameBox.IsEnabled = this.Settings.IsEnabled;
            this.rateBox.Text = this.Settings.MessagesPerSecond.ToString();
            this.operBox.IsChecked = this.Settings.IsOper;
            this.profileBox.Text = this.Settings.GetProfileUrl();
            foreach (ServerEntry server in this.Settings.servers)
            {
                this.serverList.Items.Add(server.Host + ":" + server.Port);
            }
        }

        /// <summary>
        /// Refuses an empty name, a rate under 1 or a port that is not a number, by focusing or
        /// selecting it; else stores the fields in Settings (new in add mode) and closes.
        /// </summary>
        private void Accept()
        {
            int rate;
            if (this.nameBox.Text.Length == 0)
            {
                this.nameBox.Focus();
                return;
            }
            // The rate must be a whole number of 1 or more.
            if (!int.TryParse(this.rateBox.Text, out rate) || rate < 1)
            {
                this.rateBox.Focus();
                return;
            }
            List<ServerEntry> servers = new List<ServerEntry>();
            // Each item is "host:port" text.
            foreach (string item in this.serverList.Items)
            {
                // The last colon splits host from port, so "::1:6667" gives host "::1" and port
                // 6667. The port's range is not checked.
                int colon = item.LastIndexOf(':');
                int port;
                if (colon < 0 || !int.TryParse(item.Substring(colon + 1), out port))
                {
                    // Selects the bad item and keeps the dialog open.
                    this.serverList.SelectedItem = item;
                    return;
                }
                servers.Add(new ServerEntry { Host = item.Substring(0, colon), Port = port });
            }
            // Nothing is stored until every field has passed, so a refused entry leaves Settings
            // as it was.
            if (this.Settings == null)
            {
                this.Settings = new ConnectionSettings();
            }
            this.Settings.NetworkName = this.nameBox.Text;
            this.Settings.MessagesPerSecond = rate;
            this.Settings.IsOper = this.operBox.IsChecked == true;
            this.Settings.SetProfileUrl(this.profileBox.Text);
            this.Settings.servers = servers;
            this.Result = ServerDialogResult.OK;
            this.Close();
        }
    }
}
