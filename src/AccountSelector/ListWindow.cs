using System;
using System.Windows;

namespace AccountSelector
{
    /// <summary>
    /// The server's channel list.
    /// </summary>
    public sealed class ListWindow : Window
    {
        public ListWindow(MainWindow2 owner) { throw new NotImplementedException(); }
        public void yl(string line) { throw new NotImplementedException(); }
    }
}
