using System;

internal sealed partial class ItemViewController
{
    private sealed partial class RefreshState
    {
        public void Apply() { throw new NotImplementedException(); }
    }
}
