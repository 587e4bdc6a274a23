internal sealed partial class ItemViewController
{
    private sealed partial class RefreshState
    {
        public void Apply()
        {
            // No separator is added between Prefix and the label, so any spacing must be part of
            // Prefix.
            this.Owner.mainWindow.Title = this.Prefix + this.Owner.appState.Label;
        }
    }
}
