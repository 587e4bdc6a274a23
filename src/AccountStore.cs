/*
 * Keeps every network's stored accounts in memory and reads and writes them through ConfigStorage.
 * Load sets the file path that Save later writes to, and links each loaded network back to this
 * store. All lookups go through FindNetwork, a linear search on exact network name. Within a
 * network, accounts sit in a sorted dictionary keyed by id.
 */
using System.Collections.Generic;

/// <summary>
/// The accounts of every network, kept in the credentials file.
/// </summary>
public sealed class AccountStore
{
    private List<NetworkEntry> networks = new List<NetworkEntry>();

    private string path;

    /// <summary>
    /// An unknown network gives an empty collection.
    /// </summary>
    public SortedDictionary<int, AccountRecord>.ValueCollection this[string network]
    {
        get
        {
            NetworkEntry entry = this.FindNetwork(network);
            // The empty collection is new on each call and not tied to the store, so callers can
            // enumerate it without a null check.
            return (entry != null) ? entry.Accounts.Values : new SortedDictionary<int, AccountRecord>().Values;
        }
    }

    public void Load(string path)
    {
        this.path = path;
        this.networks = ConfigStorage.Load<List<NetworkEntry>>(path, true);
        foreach (NetworkEntry entry in this.networks)
        {
            entry.Store = this;
        }
    }

    public void Save()
    {
        ConfigStorage.Save(this.path, this.networks);
    }

    public NetworkEntry FindNetwork(string network)
    {
        return this.networks.Find(entry => entry.NetworkName == network);
    }

    public AccountRecord FindAccount(string network, int id)
    {
        AccountRecord record = null;
        // The ?. skips TryGetValue for an unknown network, which leaves record null.
        this.FindNetwork(network)?.Accounts.TryGetValue(id, out record);
        return record;
    }

    /// <summary>
    /// The lowest id from 1 that the network does not use.
    /// </summary>
    public int NextAccountId(string network)
    {
        int id = 1;
        // Tries ids upward one at a time; for example, with ids 1, 2 and 4 in use, the result is
        // 3.
        while (this.FindAccount(network, id) != null)
        {
            id++;
        }
        return id;
    }

    /// <summary>
    /// A network the store does not hold yet is created.
    /// </summary>
    public void AddAccount(string network, AccountRecord record)
    {
        NetworkEntry entry = this.FindNetwork(network);
        if (entry == null)
        {
            entry = new NetworkEntry { NetworkName = network, Store = this };
            this.networks.Add(entry);
        }
        // Assigning through the indexer replaces an account with the same id instead of throwing.
        entry.Accounts[record.Id] = record;
    }

    public bool UpdateAccount(string network, int id, AccountRecord record)
    {
        NetworkEntry entry = this.FindNetwork(network);
        // Unlike AddAccount, this creates nothing, and false means nothing changed. The record is
        // stored under id, not under record.Id.
        if (entry == null || !entry.Accounts.ContainsKey(id))
        {
            return false;
        }
        entry.Accounts[id] = record;
        return true;
    }

    public bool RemoveAccount(string network, int id)
    {
        NetworkEntry entry = this.FindNetwork(network);
        return entry != null && entry.Accounts.Remove(id);
    }
}
