using System;
using System.Windows;

namespace AccountSelector
{
    /// <summary>
    /// The networks of the servers file with their hosts and ports.
    /// </summary>
    public sealed class ServerListWindow : Window
    {
        public ServerListWindow(MainWindow2 owner) { throw new NotImplementedException(); }
    }
}
