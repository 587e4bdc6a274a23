using System;

namespace AccountSelector
{
    /// <summary>
    /// Runs the private conversations, each a tab of the tab window.
    /// </summary>
    public sealed class TabManager
    {
        public MainWindow2 Host;

        public void OpenEntry(ChatMessage entry, string source, string target, string text) { throw new NotImplementedException(); }
        public void gm(ChatMessage entry, string channel, string text) { throw new NotImplementedException(); }
        public void RemoveEntry(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void RefreshEntry(string name, string newName, ChatMessage previous) { throw new NotImplementedException(); }
        public void MarkEntryPending(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void CompleteEntry(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void PauseEntry(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void StopEntry(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void ResumeEntry(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void go(string channel) { throw new NotImplementedException(); }
        public void gp(string channel) { throw new NotImplementedException(); }
    }
}
