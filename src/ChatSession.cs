/*
 * Holds the data of one chat session: public flags and text fields, nullable flags where null
 * means not set, a set of member GIDs, and a note. It stores a Unix-seconds timestamp alongside
 * its UTC DateTime form and keeps upper-cased sort and search keys. SessionEventArgs carries a
 * window, a numeric code and text for session events.
 */
using System;
using System.Collections.Generic;
using ChatWindow = AccountSelector.MainWindow;

public sealed class ChatSession
{
    public bool IsLocked;
    public bool IsHidden;
    public string[] Tags = new string[5];
    public ChatMessage Account;
    public bool IsMuted;
    public string Alias = String.Empty;
    public string Label = String.Empty;
    public bool IsOnline;
    public DateTime Timestamp;
    public string Nickname;
    public string Description;
    public string Topic;
    public string Url;
    public string Category;
    public string Region;
    /// <summary>
    /// These nullable flags start null, which is distinct from an explicit false.
    /// </summary>
    public bool? IsPinned = null;
    public bool? IsFavorite = null;
    public bool? IsArchived = null;
    public bool? IsShared = null;
    public bool? IsBlocked = null;
    public bool? IsVerified = null;
    public bool IsSelected;

    private string _note = String.Empty;
    private int _timestampSeconds = -1;
    private string _sortKey;
    private string _searchKey;
    /// <summary>
    /// Members are tracked by message GID; AddMember returns false for a GID already present, and
    /// RemoveMember returns false for one that is absent.
    /// </summary>
    private HashSet<string> _members = new HashSet<string>();

    public bool AddMember(ChatMessage message)
    {
        return _members.Add(message.GID);
    }

    public bool RemoveMember(ChatMessage message)
    {
        return _members.Remove(message.GID);
    }

    public void SetNote(string note)
    {
        _note = note;
    }
    public string GetNote()
    {
        return _note;
    }

    /// <summary>
    /// Interprets the value as seconds since the Unix epoch and stores it as UTC; 86400 gives
    /// 1970-01-02 00:00 UTC. GetTimestampSeconds returns -1 until this has been called.
    /// </summary>
    public void SetTimestamp(int seconds)
    {
        _timestampSeconds = seconds;
        Timestamp = new DateTime(1970, 1, 1);
        Timestamp = Timestamp.AddSeconds(_timestampSeconds);
        Timestamp = DateTime.SpecifyKind(Timestamp, DateTimeKind.Utc);
    }
    public int GetTimestampSeconds()
    {
        return _timestampSeconds;
    }

    /// <summary>
    /// Keys are upper-cased with the current culture. Null or empty input is ignored and leaves the
    /// previous key in place; SetSearchKey behaves the same way.
    /// </summary>
    public void SetSortKey(string value)
    {
        if (!String.IsNullOrEmpty(value))
        {
            _sortKey = value.ToUpper();
        }
    }
    public string GetSortKey()
    {
        return _sortKey;
    }

    public void SetSearchKey(string value)
    {
        if (!String.IsNullOrEmpty(value))
        {
            _searchKey = value.ToUpper();
        }
    }
    public string GetSearchKey()
    {
        return _searchKey;
    }
}

public sealed class SessionEventArgs : EventArgs
{
    public ChatWindow Window;
    public string Text;
    public int Code;
    /// <summary>
    /// The constructor takes the code before the text.
    /// </summary>
    public SessionEventArgs(ChatWindow window, int code, string text)
    {
        Window = window;
        Text = text;
        Code = code;
    }
}
