/*
 * A window listing online users, filled from text lines that MainWindow2 pushes in through
 * EnqueueLine. Lines are queued, and a half-second DispatcherTimer drains the queue on the UI
 * thread, so a burst is handled in one pass. Each line is split on spaces into at most six fields,
 * and the second field decides between two cases. One records a user, with field five as the key
 * and field six minus its first character as the value; the other updates the count and refreshes
 * the list. Refresh clears the dictionary and asks the main window to send a command for the
 * current label.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AccountSelector
{
    /// <summary>
    /// Interaction logic for UsersOnline.xaml
    /// </summary>
    public sealed partial class UserListWindow : Window
    {
        Dictionary<string, string> users;
        MainWindow2 mainWindow;
        DispatcherTimer flushTimer;
        Queue<string> pendingLines;

        public UserListWindow(MainWindow2 context)
        {
            InitializeComponent();

            this.users = new Dictionary<string, string>();
            this.pendingLines = new Queue<string>();

            this.mainWindow = context;
            // Lets the main window know when this window has closed.
            this.Closed += (sender, e) => this.mainWindow.OnUserWindowClosed();
            this.flushTimer = new DispatcherTimer();
            this.flushTimer.Interval = TimeSpan.FromSeconds(0.5);
            this.flushTimer.Tick += new EventHandler(FlushTimer_Tick);
        }

        private void ProcessLine(string line)
        {
            char[] separator = new[] {' '};
            // A limit of 6 keeps everything after the fifth field in the last field. Example: "a B
            // c d nick :real name" gives items[4] = "nick" and items[5] = ":real name", stored as
            // "real name".
            string[] items = line.Split(separator , 6, StringSplitOptions.RemoveEmptyEntries);

            if (items.Length > 5) {
                string id = items[1];

                if (id == StringResolver.LookupString(-2025541819)) {
                    // Indexer assignment, so a repeated key overwrites its earlier value instead
                    // of throwing.
                    this.users[items[4]] = items[5].Substring(1);
                    return;
                }
                else if (id != StringResolver.LookupString(-2025541793)) {
                    return;
                }

                this.CountLabel.Content = this.users.Count;
                this.UserList.Items.Refresh();
            }
        }


        private void FlushPending()
        {
            while (this.pendingLines.Count > 0) {
                this.ProcessLine(this.pendingLines.Dequeue());
            }

            // The timer stops once the queue is empty, and EnqueueLine starts it again.
            this.flushTimer.Stop();
        }

        public void EnqueueLine(string line)
        {
            this.pendingLines.Enqueue(line);
            this.flushTimer.Start();
        }
        
        public void UpdateServerLabel()
        {
            if (!string.IsNullOrEmpty(this.mainWindow.appState.GetNote())) {
                this.HeaderLabel.Content = StringResolver.LookupString(-2025522914) + mainWindow.appState.GetNote();
            }
        }
        
        private void FlushTimer_Tick(object sender, EventArgs a)
        {
            FlushPending();
        }
        
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            this.CountLabel.Content = StringResolver.LookupString(-2025522711);
            this.users.Clear();
            
            this.mainWindow.SendRawCommand(string.Format(StringResolver.LookupString(-2025537536), this.mainWindow.appState.Label));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The dictionary itself is the ItemsSource, which is why ProcessLine calls
            // Items.Refresh after adding entries.
            this.UserList.ItemsSource = users;
            this.FirstLabel.Content = StringResolver.LookupString(-2025522711);
            this.DetailLabel.Content = StringResolver.LookupString(-2025522711);
            this.CountLabel.Content = 0;
            
            UpdateServerLabel();
        }
    }
}
