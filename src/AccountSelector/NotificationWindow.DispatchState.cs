using System;

namespace AccountSelector
{
    public sealed partial class NotificationWindow
    {
        private sealed partial class DispatchState
        {
            public void art() { throw new NotImplementedException(); }
        }
    }
}
