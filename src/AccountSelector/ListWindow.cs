using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AccountSelector
{
    /// <summary>
    /// The server's channel list.
    /// </summary>
    public sealed class ListWindow : Window
    {
        private MainWindow2 mainWindow;
        private ListView channels = new ListView();

        public ListWindow(MainWindow2 owner)
        {
            this.mainWindow = owner;
            GridView view = new GridView();
            for (int i = 0; i < 3; i++)
            {
                // Each column binds by index into the three-string row added in AddChannel.
                view.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding("[" + i + "]") });
            }
            this.channels.View = view;
            this.Content = this.channels;
            this.Loaded += (sender, e) => this.mainWindow.SendRawCommand("LIST");
            this.Closed += (sender, e) => this.mainWindow.OnListWindowClosed();
        }

        /// <summary>
        /// Takes one raw 322 reply (":server 322 nick #channel users :topic") and lists its
        /// channel, users and topic.
        /// </summary>
        public void AddChannel(string line)
        {
            // Split into at most six parts so the topic keeps its spaces. ":srv 322 me #a 12 :hi
            // there" gives "#a", "12" and "hi there".
            string[] items = line.Split(new[] { ' ' }, 6);
            // A reply with fewer parts is ignored.
            if (items.Length > 5)
            {
                string[] row = { items[3], items[4], items[5].Substring(1) };
                // BeginInvoke, so the router's thread does not wait for the list.
                this.Dispatcher.BeginInvoke(new Action(() => this.channels.Items.Add(row)));
            }
        }
    }
}
