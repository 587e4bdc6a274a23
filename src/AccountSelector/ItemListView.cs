using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AccountSelector
{
    /// <summary>
    /// The channel's member list in MainWindow2. The router's thread changes the entries under a
    /// lock; the list control is redrawn on the UI thread from a copy.
    /// </summary>
    public sealed class ItemListView : UserControl
    {
        /// <summary>
        /// Actions compare with &lt;=, so the order from Default to Owner is the rank order. The
        /// User values come after Owner and so reach every action.
        /// </summary>
        public enum MenuLevel
        {
            Default,
            HalfOperator,
            Operator,
            Admin,
            Owner,
            UserOnline,
            UserAway,
            UserBusy,
            UserInvisible
        }

        /// <summary>
        /// Member actions: menu label, IRC line ({0} channel, {1} nick) and the menu level needed.
        /// </summary>
        private static readonly (string Label, string Line, MenuLevel Needed)[] Actions =
        {
            ("+v", "MODE {0} +v {1}", MenuLevel.HalfOperator),
            ("-v", "MODE {0} -v {1}", MenuLevel.HalfOperator),
            ("KICK", "KICK {0} {1}", MenuLevel.HalfOperator),
            ("+o", "MODE {0} +o {1}", MenuLevel.Operator),
            ("-o", "MODE {0} -o {1}", MenuLevel.Operator),
            ("+b", "MODE {0} +b {1}!*@*", MenuLevel.Operator),
            ("+q", "MODE {0} +q {1}", MenuLevel.Admin),
            ("-q", "MODE {0} -q {1}", MenuLevel.Admin),
            ("+Q", "MODE {0} +Q {1}", MenuLevel.Owner),
            ("-Q", "MODE {0} -Q {1}", MenuLevel.Owner)
        };

        /// <summary>
        /// Menu level of each own level (Level 0 to 5), as ItemViewController.RequestMenuUpdate maps it.
        /// </summary>
        private static readonly MenuLevel[] Levels = { MenuLevel.Default, MenuLevel.HalfOperator, MenuLevel.Operator, MenuLevel.Admin, MenuLevel.Admin, MenuLevel.Owner };

        private static readonly UriToImageConverter Pictures = new UriToImageConverter();

        public ChatView Reporter;
        public ChatSession Selection;
        public MainWindow2 Details;
        public Button PinButton;
        public Button PromoteButton;
        public Button MoveButton;
        public Button RenameButton;
        public Button DeleteButton;
        public EventHandler SelectionChanged;
        public EventHandler OpenRequested;
        public LengthCallback StatusSink;
        /// <summary>
        /// True while a fresh member list comes in: AddEntry only appends, and each redraw sorts.
        /// </summary>
        public bool ForceRefresh;
        public ListBox EntryList = new ListBox();

        private readonly List<ChatMessage> entries = new List<ChatMessage>();

        public ItemListView()
        {
            this.Content = this.EntryList;
            this.EntryList.SelectionChanged += this.OnListSelectionChanged;
            // A double click asks to open the member.
            this.EntryList.MouseDoubleClick += (s, e) => this.OpenRequested?.Invoke(this, EventArgs.Empty);
            this.Loaded += this.OnLoaded;
        }

        public EventHandler CreateTickHandler()
        {
            // Each tick clears the list's selection.
            return (s, e) => this.EntryList.UnselectAll();
        }

        public ChatMessage GetSelectedEntry()
        {
            // The row's Tag holds the entry. The result is null when nothing is selected.
            return (this.EntryList.SelectedItem as ListBoxItem)?.Tag as ChatMessage;
        }

        public void RequestRefresh()
        {
            // Invoke makes a caller on the router's thread wait for the redraw.
            this.Dispatcher.Invoke(new Action(this.Redraw));
        }

        /// <summary>
        /// The items act on the selected member, or on the own account when none is selected.
        /// </summary>
        public ContextMenu ShowContextMenu(MenuLevel level)
        {
            ContextMenu menu = new ContextMenu();
            foreach (var action in Actions)
            {
                if (action.Needed <= level)
                {
                    MenuItem item = new MenuItem { Header = action.Label, Tag = action.Needed };
                    // The member is read when the item is clicked, not when the menu is built.
                    item.Click += (s, e) => this.SendFor(this.GetSelectedEntry() ?? this.Selection.Account, action.Line);
                    menu.Items.Add(item);
                }
            }
            return menu;
        }

        /// <summary>
        /// Member actions stay off when no member is selected or the entry is the own account.
        /// </summary>
        public void UpdateButtonState(bool selected, ChatMessage entry)
        {
            // Compared by reference with the own account's entry.
            bool member = selected && entry != this.Selection.Account;
            this.DeleteButton.IsEnabled = member;
            this.RenameButton.IsEnabled = member;
            this.MoveButton.IsEnabled = member;
            this.PinButton.IsEnabled = member;
            // Promoting needs an own level of 2 or more and at least the member's level. An own
            // level of 2 cannot promote a member at level 3.
            this.PromoteButton.IsEnabled = member && this.Selection.Account.Level >= 2 && this.Selection.Account.Level >= entry.Level;
        }

        /// <summary>
        /// Enables an item when the menu level and the level of entry (the own account) both reach
        /// the level it needs.
        /// </summary>
        public void UpdateMenuState(bool enabled, MenuLevel level, ChatMessage entry, ContextMenu menu)
        {
            foreach (MenuItem item in menu.Items)
            {
                MenuLevel needed = (MenuLevel)item.Tag;
                // entry.Level indexes Levels, so it must be 0 to 5. Levels 3 and 4 both map to
                // Admin: they reach +q but not +Q.
                item.IsEnabled = enabled && needed <= level && needed <= Levels[entry.Level];
            }
        }

        public void CopyEntryName()
        {
            // Needs a selected member.
            Clipboard.SetText(this.GetSelectedEntry().DisplayName);
        }

        /// <summary>
        /// Gives or takes operator status; the list follows when the server echoes the MODE.
        /// </summary>
        public void TogglePromote()
        {
            ChatMessage entry = this.GetSelectedEntry();
            // With bit 16 set the MODE takes operator status, else it gives it.
            this.SendFor(entry, (entry.Flags & 16) == 16 ? "MODE {0} -o {1}" : "MODE {0} +o {1}");
        }

        public void ToggleFavorite()
        {
            ChatMessage entry = this.GetSelectedEntry();
            // The router's thread reads the entries under the same lock.
            lock (this.entries)
            {
                entry.IsFavorite = !entry.IsFavorite;
            }
            // Runs on the UI thread, where the button's click arrives.
            this.Redraw();
        }

        public void AddEntry(ChatMessage entry)
        {
            lock (this.entries)
            {
                // Derived first, since Compare sorts by Level.
                this.Derive(entry);
                // Inserts before the first entry that sorts after it, so the list stays in order.
                // During a fresh list it appends, and Redraw sorts.
                int index = this.ForceRefresh ? -1 : this.entries.FindIndex(e => Compare(entry, e) < 0);
                this.entries.Insert(index < 0 ? this.entries.Count : index, entry);
            }
        }

        public ChatMessage TakeEntry(string name)
        {
            lock (this.entries)
            {
                // Monitor locks are re-entrant, so IndexOfName taking the same lock again does not
                // block.
                int index = this.IndexOfName(name);
                if (index < 0)
                {
                    return null;
                }
                ChatMessage entry = this.entries[index];
                this.entries.RemoveAt(index);
                return entry;
            }
        }

        public void ClearEntries()
        {
            lock (this.entries)
            {
                this.entries.Clear();
            }
        }

        public ChatMessage FindByName(string name)
        {
            lock (this.entries)
            {
                int index = this.IndexOfName(name);
                return index < 0 ? null : this.entries[index];
            }
        }

        public int IndexOfName(string name)
        {
            lock (this.entries)
            {
                // The nick must match exactly, with case, while sorting ignores case.
                return this.entries.FindIndex(e => e.Nick == name);
            }
        }

        public ChatMessage GetEntryAt(int index)
        {
            lock (this.entries)
            {
                // The index must be below GetCount().
                return this.entries[index];
            }
        }

        public int GetCount()
        {
            lock (this.entries)
            {
                return this.entries.Count;
            }
        }

        /// <summary>
        /// Changes the listed entry in place, so an entry read before keeps being the listed one
        /// and carries the new value.
        /// </summary>
        public void ApplyChange(int index, ChatMessage update, FlagHelper.EntryChange kind)
        {
            lock (this.entries)
            {
                // The entry keeps its position, so a change of level leaves the list unsorted
                // until SortEntries runs.
                ChatMessage entry = this.entries[index];
                switch (kind)
                {
                    case FlagHelper.EntryChange.Voice:
                        entry.HasVoice = update.HasVoice;
                        break;
                    case FlagHelper.EntryChange.Flags:
                        entry.Flags = update.Flags;
                        break;
                    case FlagHelper.EntryChange.Name:
                        entry.Nick = update.Nick;
                        break;
                    case FlagHelper.EntryChange.Away:
                        entry.IsAway = update.IsAway;
                        break;
                }
                // Rederives level, picture and names from the new value.
                this.Derive(entry);
            }
        }

        public void RefreshAll()
        {
            lock (this.entries)
            {
                this.entries.ForEach(this.Derive);
            }
        }

        public void SortEntries()
        {
            lock (this.entries)
            {
                this.entries.Sort(Compare);
            }
        }

        /// <summary>
        /// Highest level first, then by nick.
        /// </summary>
        private static int Compare(ChatMessage a, ChatMessage b)
        {
            // b before a puts the higher level first. At equal levels, "alice" comes before "Bob".
            int result = b.Level.CompareTo(a.Level);
            return result != 0 ? result : string.Compare(a.Nick, b.Nick, StringComparison.OrdinalIgnoreCase);
        }

        private void Derive(ChatMessage entry)
        {
            entry.Level = FlagHelper.GetItemFlagLevel(entry);
            entry.StatePicture = FlagHelper.GetItemStateText(entry, this.Selection);
            entry.DisplayName = FlagHelper.ToDisplayName(entry.Nick);
            entry.NameWithLevel = FlagHelper.BuildItemName(entry);
        }

        private void Redraw()
        {
            // Read before Items.Clear, which drops the selection.
            ChatMessage selected = this.GetSelectedEntry();
            ChatMessage[] shown;
            lock (this.entries)
            {
                if (this.ForceRefresh)
                {
                    // Takes the same lock again, which Monitor allows.
                    this.SortEntries();
                }
                // A copy, so the lock is not held while the controls are built.
                shown = this.entries.ToArray();
            }
            this.EntryList.Items.Clear();
            foreach (ChatMessage entry in shown)
            {
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new Image { Source = Pictures.Convert(entry.StatePicture, typeof(ImageSource), null, CultureInfo.InvariantCulture) as ImageSource });
                row.Children.Add(new TextBlock { Text = entry.NameWithLevel });
                row.Children.Add(new TextBlock { Text = FlagHelper.GetItemMarker(entry) });
                ListBoxItem item = new ListBoxItem { Content = row, Tag = entry };
                this.EntryList.Items.Add(item);
                // Reselects by reference. A member taken out of the list leaves nothing selected.
                if (entry == selected)
                {
                    this.EntryList.SelectedItem = item;
                }
            }
        }

        private void SendFor(ChatMessage entry, string format)
        {
            // With nothing to act on, no line is sent.
            if (entry == null)
            {
                return;
            }
            // {0} is the channel label and {1} the member's nick.
            string line = string.Format(format, this.Selection.Label, entry.Nick);
            this.StatusSink(line);
            this.Reporter.PostCommand(line);
        }

        private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChatMessage entry = this.GetSelectedEntry();
            // With no member selected the buttons go off, and SelectionChanged is raised only for
            // a member.
            this.UpdateButtonState(entry != null, entry);
            if (entry != null)
            {
                this.SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The buttons are handed in after construction, so they are set up once the view loads.
        /// The pin button toggles the ignore marker IsIgnored, which hides the member's lines.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.PinButton.Click += (s, a) =>
            {
                ChatMessage entry = this.GetSelectedEntry();
                lock (this.entries)
                {
                    // Same lock as the router's thread.
                    entry.IsIgnored = !entry.IsIgnored;
                }
                this.Redraw();
            };
            // All member buttons start off until a member is selected.
            this.UpdateButtonState(false, null);
        }
    }
}
