using System.Collections.Generic;

/// <summary>
/// The accounts of one network, keyed by id, and the id of the account selected for it.
/// </summary>
public sealed class NetworkEntry
{
    public string NetworkName { get; set; }

    public int SelectedAccountId { get; set; }

    public SortedDictionary<int, AccountRecord> Accounts { get; set; } = new SortedDictionary<int, AccountRecord>();

    public int GetId()
    {
        return this.SelectedAccountId;
    }

    public void SetSelectedAccountId(int id)
    {
        this.SelectedAccountId = id;
    }
}
