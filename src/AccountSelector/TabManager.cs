using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AccountSelector
{
    /// <summary>
    /// Runs the private conversations, each a tab of the tab window, keyed by the member's nick.
    /// The tabs are only touched on Host's dispatcher thread.
    /// </summary>
    public sealed class TabManager
    {
        public MainWindow2 Host;
        private MainWindow window;
        private Dictionary<string, TabItem> tabs = new Dictionary<string, TabItem>();

        public void OpenEntry(ChatMessage entry, string source, string target, string text)
        {
            // Invoke blocks the calling thread until the dispatcher has run the body, since the
            // tabs are only touched there.
            this.Host.Dispatcher.Invoke(new Action(() =>
            {
                ChatSettings settings = AppRuntime.GetMessageStyle();
                // With new whispers turned off, a nick without an open tab is dropped; a nick that
                // already has a tab still receives it.
                if (settings.NewWhispsOff && !this.tabs.ContainsKey(entry.Nick))
                {
                    return;
                }
                TabItem tab = this.GetTab(entry);
                ((ChatPanel)tab.Content).DisplayMessage(text, entry);
                // RefreshTab marks the tab with the alert sound, SetTabUnread without it.
                if (settings.PlaySoundOnNewWhisp)
                {
                    this.window.RefreshTab(tab);
                }
                else
                {
                    this.window.SetTabUnread(tab, false);
                }
                this.window.Show();
            }));
        }

        public void OpenTab(ChatMessage entry, string channel, string text)
        {
            // Unlike OpenEntry this does not go through the dispatcher, so it must be called on
            // Host's dispatcher thread.
            TabItem tab = this.GetTab(entry);
            this.window.Tabs.SelectedItem = tab;
            this.window.Show();
            this.window.Activate();
        }

        public void RemoveEntry(string name, ChatMessage entry)
        {
            this.Reach(name, panel => panel.ReceiveRemove(entry));
        }

        public void RefreshEntry(string name, string newName, ChatMessage previous)
        {
            this.Reach(name, panel =>
            {
                // GetTab set Tag to the owning tab.
                TabItem tab = (TabItem)panel.Tag;
                this.tabs.Remove(name);
                // Only the key and header change; the tab keeps its place in the window and its
                // contents.
                this.tabs[newName] = tab;
                panel.TitleNick = FlagHelper.ToDisplayName(newName);
                ((TextBlock)tab.Header).Text = panel.TitleNick;
            });
        }

        public void MarkEntryPending(string name, ChatMessage entry)
        {
            this.Reach(name, panel => panel.ReceiveMessage(entry));
        }

        public void CompleteEntry(string name, ChatMessage entry)
        {
            this.Reach(name, panel => panel.ReceiveStatus(entry));
        }

        public void PauseEntry(string name, ChatMessage entry)
        {
            this.Reach(name, panel => panel.ReceiveError(entry));
        }

        public void StopEntry(string name, ChatMessage entry)
        {
            this.Reach(name, panel => panel.ReceiveAppend(entry));
        }

        public void ResumeEntry(string name, ChatMessage entry)
        {
            this.Reach(name, panel => panel.ReceiveUpdate(entry));
        }

        public void JoinChannel(string channel)
        {
            // The channel named in the label is parted before the new one is joined; invitations
            // to the new one are then dropped.
            this.Host.SendAction("PART " + this.Host.appState.Label);
            this.Host.SendAction("JOIN " + channel);
            this.Host.RemoveInvitations(channel);
        }

        public void LeaveChannel(string channel)
        {
            this.Host.SendAction("PART " + channel);
            this.Host.RemoveInvitations(channel);
        }

        private void Reach(string name, Action<ChatPanel> receive)
        {
            this.Host.Dispatcher.Invoke(new Action(() =>
            {
                TabItem tab;
                // A nick with no open tab is passed over without error.
                if (this.tabs.TryGetValue(name, out tab))
                {
                    receive((ChatPanel)tab.Content);
                }
            }));
        }

        private TabItem GetTab(ChatMessage entry)
        {
            TabItem tab;
            if (this.tabs.TryGetValue(entry.Nick, out tab))
            {
                return tab;
            }
            // The window is made with the first tab and afterwards only hidden, never rebuilt.
            if (this.window == null)
            {
                this.window = new MainWindow();
                this.window.CloseTabHandler = new TabItemHandler(this.CloseTab);
            }
            ChatPanel panel = new ChatPanel();
            panel.Session = new Session();
            panel.Session.ChannelSession = this.Host.appState;
            panel.Session.Member = entry;
            panel.Sink = line => this.Host.SendAction(line);
            panel.TitleNick = entry.DisplayName;
            tab = new TabItem();
            tab.Header = new TextBlock { Text = entry.DisplayName };
            tab.Content = panel;
            tab.AddHandler(Selector.SelectedEvent, new RoutedEventHandler(this.window.ResetTabStyle));
            // RefreshEntry relies on this to get from a panel back to its tab.
            panel.Tag = tab;
            // Keyed by Nick, while the header shows DisplayName.
            this.tabs[entry.Nick] = tab;
            this.window.Tabs.Items.Add(tab);
            return tab;
        }

        private void CloseTab(TabItem tab)
        {
            // First throws if the tab is not in the dictionary, so every closed tab must have come
            // from GetTab.
            this.tabs.Remove(this.tabs.First(pair => pair.Value == tab).Key);
            this.window.Tabs.Items.Remove(tab);
            // Closing the last tab hides the window, which stays for reuse.
            if (this.window.Tabs.Items.Count == 0)
            {
                this.window.Hide();
            }
        }
    }
}
