using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AccountSelector
{
    /// <summary>
    /// The channel's access list.
    /// </summary>
    public sealed class RuleEditorWindow : Window
    {
        private MainWindow2 mainWindow;
        private Label channelLabel = new Label();
        private ListBox entries = new ListBox();
        private Queue<string> pendingLines = new Queue<string>();
        private DispatcherTimer flushTimer = new DispatcherTimer();

        public RuleEditorWindow(MainWindow2 owner)
        {
            this.mainWindow = owner;
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(this.channelLabel, Dock.Top);
            panel.Children.Add(this.channelLabel);
            panel.Children.Add(this.entries);
            this.Content = panel;
            // Access lines are shown in batches every half second instead of one by one.
            this.flushTimer.Interval = TimeSpan.FromSeconds(0.5);
            this.flushTimer.Tick += (sender, e) => this.FlushPending();
            this.Loaded += (sender, e) =>
            {
                this.ShowChannelName();
                // Asks the server for the access list once the window is up.
                this.mainWindow.SendRawCommand("ACCESS " + this.mainWindow.appState.Label + " LIST");
            };
            this.Closed += (sender, e) => this.mainWindow.OnRuleEditorWindowClosed();
        }

        private void FlushPending()
        {
            // Adds everything waiting in one tick, then stops the timer until the next line comes
            // in.
            while (this.pendingLines.Count > 0)
            {
                this.entries.Items.Add(this.pendingLines.Dequeue());
            }
            this.flushTimer.Stop();
        }

        /// <summary>Called from the router's thread.</summary>
        public void EnqueueLine(string line)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The queue is only touched on the dispatcher's thread, so it needs no lock.
                this.pendingLines.Enqueue(line);
                this.flushTimer.Start();
            }));
        }

        public void ShowChannelName()
        {
            this.channelLabel.Content = this.mainWindow.appState.Label;
        }
    }
}
