using System.Collections.Generic;

/// <summary>
/// The accounts of one network, keyed by id, and the id of the account selected for it.
/// </summary>
public sealed class NetworkEntry
{
    /// <summary>
    /// The store holding this entry; not written to the file.
    /// </summary>
    internal AccountStore Store;

    public string NetworkName { get; set; }

    public int SelectedAccountId { get; set; }

    public SortedDictionary<int, AccountRecord> Accounts { get; set; } = new SortedDictionary<int, AccountRecord>();

    public int GetSelectedAccountId()
    {
        return this.SelectedAccountId;
    }

    /// <summary>
    /// Saves the store at once, since the selection dialog saves only the config file.
    /// </summary>
    public void SetSelectedAccountId(int id)
    {
        this.SelectedAccountId = id;
        this.Store.Save();
    }
}
