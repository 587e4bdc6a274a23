/*
 * Declares callback signatures over a tab item or string; one returns an int.
 */
using System.Windows.Controls;

public delegate void TabItemHandler(TabItem tab);

public delegate void StringHandler(string text);

public delegate int LengthCallback(string text);

public delegate void MessageCallback(string message);
