using System;
using System.Windows;
using System.Windows.Controls;

namespace AccountSelector
{
    /// <summary>
    /// The log of raw lines, property changes and mode changes.
    /// </summary>
    public sealed class LogWindow : Window
    {
        private MainWindow2 mainWindow;
        private ListBox lines = new ListBox();

        public LogWindow(MainWindow2 owner)
        {
            this.mainWindow = owner;
            this.Content = this.lines;
            this.Closed += (sender, e) => this.mainWindow.OnLogWindowClosed();
        }

        /// <summary>Marks the end of a mode change.</summary>
        public void AddSeparator()
        {
            // BeginInvoke calls made from one thread run in the order they are posted, so the
            // separator follows the lines before it.
            this.Dispatcher.BeginInvoke(new Action(() => this.lines.Items.Add(new Separator())));
        }

        public void AddLine(string line)
        {
            this.Dispatcher.BeginInvoke(new Action(() => this.lines.Items.Add(line)));
        }

        public void AddProperty(string source, string key, string value)
        {
            // Logged as "source PROP key value".
            this.AddLine(source + " PROP " + key + " " + value);
        }
    }
}
