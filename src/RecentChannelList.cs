using System;
using System.Collections.Generic;
using sabertooth.Models;

/// <summary>
/// The channels connected to, newest first, with a cursor to walk them.
/// </summary>
public sealed class RecentChannelList
{
    private readonly List<RecentChannel> entries = new List<RecentChannel>();

    private int cursor;

    /// <summary>
    /// Drops an earlier entry of the same name and inserts the new one in timestamp order.
    /// </summary>
    public void AddToRecentlyCreatedChannelsList(DateTime time, string name)
    {
        this.entries.RemoveAll(entry => entry.ChannelName == name);
        int index = this.entries.FindIndex(entry => entry.Timestamp <= time);
        this.entries.Insert((index < 0) ? this.entries.Count : index, new RecentChannel { ChannelName = name, Timestamp = time });
    }

    public void ClearHash()
    {
        this.entries.Clear();
    }

    public void GetFirst()
    {
        this.cursor = 0;
    }

    public bool HasMoreElements()
    {
        return this.cursor < this.entries.Count;
    }

    public string GetNextElement()
    {
        return this.entries[this.cursor++].ChannelName;
    }

    /// <summary>
    /// The timestamp of the entry GetNextElement gave last; the cursor does not move.
    /// </summary>
    public DateTime? GetNextTimeStamp()
    {
        return this.entries[this.cursor - 1].Timestamp;
    }

    public int Count()
    {
        return this.entries.Count;
    }
}
