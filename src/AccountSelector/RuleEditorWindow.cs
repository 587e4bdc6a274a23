using System;
using System.Windows;

namespace AccountSelector
{
    /// <summary>
    /// The channel's access list.
    /// </summary>
    public sealed class RuleEditorWindow : Window
    {
        public RuleEditorWindow(MainWindow2 owner) { throw new NotImplementedException(); }
        public void EnqueueLine(string line) { throw new NotImplementedException(); }
        public void ShowControllerName() { throw new NotImplementedException(); }
    }
}
