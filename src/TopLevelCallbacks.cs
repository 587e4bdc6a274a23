/// <summary>
/// Declares a callback that receives one chat entry and returns nothing.
/// </summary>
public delegate void ItemHandler(ChatEntry entry);
