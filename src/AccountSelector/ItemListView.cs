using System;
using System.Windows.Controls;

namespace AccountSelector
{
    /// <summary>
    /// The channel's member list in MainWindow2.
    /// </summary>
    public sealed class ItemListView : UserControl
    {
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
        public bool ForceRefresh;
        public ListBox EntryList = new ListBox();

        public EventHandler CreateTickHandler() { throw new NotImplementedException(); }
        public ChatMessage GetSelectedEntry() { throw new NotImplementedException(); }
        public void RequestRefresh() { throw new NotImplementedException(); }
        public ContextMenu ShowContextMenu(MenuLevel level) { throw new NotImplementedException(); }
        public void UpdateButtonState(bool selected, ChatMessage entry) { throw new NotImplementedException(); }
        public void UpdateMenuState(bool enabled, MenuLevel level, ChatMessage entry, ContextMenu menu) { throw new NotImplementedException(); }
        public void CopyEntryName() { throw new NotImplementedException(); }
        public void TogglePromote() { throw new NotImplementedException(); }
        public void ToggleFavorite() { throw new NotImplementedException(); }
        public void AddEntry(ChatMessage entry) { throw new NotImplementedException(); }
        public ChatMessage TakeEntry(string name) { throw new NotImplementedException(); }
        public void ClearEntries() { throw new NotImplementedException(); }
        public ChatMessage FindByName(string name) { throw new NotImplementedException(); }
        public int IndexOfName(string name) { throw new NotImplementedException(); }
        public ChatMessage GetEntryAt(int index) { throw new NotImplementedException(); }
        public int GetCount() { throw new NotImplementedException(); }
        public void ApplyChange(int index, ChatMessage update, FlagHelper.EntryChange kind) { throw new NotImplementedException(); }
        public void RefreshAll() { throw new NotImplementedException(); }
        public void SortEntries() { throw new NotImplementedException(); }
    }
}
