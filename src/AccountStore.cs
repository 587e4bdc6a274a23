using System;
using System.Collections.Generic;

/// <summary>
/// The accounts of every network, kept in the credentials file.
/// </summary>
public sealed class AccountStore
{
    public SortedDictionary<int, AccountRecord>.ValueCollection this[string network] { get { throw new NotImplementedException(); } }

    public void Load(string path) { throw new NotImplementedException(); }
    public void Save() { throw new NotImplementedException(); }
    public NetworkEntry FindNetwork(string network) { throw new NotImplementedException(); }
    public AccountRecord FindAccount(string network, int id) { throw new NotImplementedException(); }
    public int NextAccountId(string network) { throw new NotImplementedException(); }
    public void AddAccount(string network, AccountRecord record) { throw new NotImplementedException(); }
    public bool UpdateAccount(string network, int id, AccountRecord record) { throw new NotImplementedException(); }
    public bool RemoveAccount(string network, int id) { throw new NotImplementedException(); }
}
