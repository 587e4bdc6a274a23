using System;

/// <summary>
/// The channels connected to, newest first, with a cursor to walk them.
/// </summary>
public sealed class RecentChannelList
{
    public void AddToRecentlyCreatedChannelsList(DateTime time, string name) { throw new NotImplementedException(); }
    public void ClearHash() { throw new NotImplementedException(); }
    public void GetFirst() { throw new NotImplementedException(); }
    public bool HasMoreElements() { throw new NotImplementedException(); }
    public string GetNextElement() { throw new NotImplementedException(); }
    public DateTime? GetNextTimeStamp() { throw new NotImplementedException(); }
    public int bep() { throw new NotImplementedException(); }
}
