namespace AccountSelector
{
    public sealed partial class NotificationWindow
    {
        private sealed partial class DispatchState
        {
            public void Apply()
            {
                // Adds the entry before showing the window, so the window opens with it.
                this.window.AddEntry(this.message, this.entry, this.content);
                this.window.Show();
            }
        }
    }
}
