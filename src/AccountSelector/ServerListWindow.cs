using System.Windows;
using System.Windows.Controls;

namespace AccountSelector
{
    /// <summary>
    /// The networks of the servers file with their hosts and ports; the current one in bold.
    /// </summary>
    public sealed class ServerListWindow : Window
    {
        public ServerListWindow(MainWindow2 owner)
        {
            sabertooth.Models.IRCmServersModel model = AppRuntime.GetServersModel();
            TreeView tree = new TreeView();
            foreach (sabertooth.Models.IRCmServerInfo server in model.Servers)
            {
                TreeViewItem item = new TreeViewItem { Header = server.NetworkServerName, IsExpanded = true };
                // An exact, case-sensitive comparison; only the network named as current in the
                // servers file is bolded.
                if (server.NetworkServerName == model.CurrentNetworkName)
                {
                    item.FontWeight = FontWeights.Bold;
                }
                foreach (sabertooth.Models.SocketAddrInfo address in server.SocketAddr)
                {
                    // Each child is one address as host:port, e.g. irc.example:6667.
                    item.Items.Add(address.DomainOrIP + ":" + address.Port);
                }
                tree.Items.Add(item);
            }
            this.Content = tree;
            // The owner is told once this window has closed.
            this.Closed += (sender, e) => owner.OnServerListWindowClosed();
        }
    }
}
