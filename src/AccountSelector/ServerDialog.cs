using System;
using System.Windows;

namespace AccountSelector
{
    /// <summary>
    /// Adds or edits one network of the servers file.
    /// </summary>
    public sealed class ServerDialog : Window
    {
        public ServerDialogResult Result = ServerDialogResult.Cancel;
        public ConnectionSettings Settings;
        public bool IsEditMode;

        public ServerDialog() { throw new NotImplementedException(); }
    }
}
