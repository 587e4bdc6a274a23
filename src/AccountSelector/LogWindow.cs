using System;
using System.Windows;

namespace AccountSelector
{
    /// <summary>
    /// The log of raw lines, property changes and mode changes.
    /// </summary>
    public sealed class LogWindow : Window
    {
        public LogWindow(MainWindow2 owner) { throw new NotImplementedException(); }
        public void aur() { throw new NotImplementedException(); }
        public void aur(string line) { throw new NotImplementedException(); }
        public void auq(string source, string key, string value) { throw new NotImplementedException(); }
    }
}
