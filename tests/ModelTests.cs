using System;
using Xunit;

public class ModelTests
{
    [Fact]
    public void SortAndSearchKeysIgnoreEmptyInput()
    {
        ChatSession session = new ChatSession();
        session.SetSortKey("abc");
        // Empty and null leave the earlier key in place; keys come back upper-cased.
        session.SetSortKey(string.Empty);
        session.SetSortKey(null);
        session.SetSearchKey("xyz");
        session.SetSearchKey(string.Empty);
        Assert.Equal("ABC", session.GetSortKey());
        Assert.Equal("XYZ", session.GetSearchKey());
    }

    [Fact]
    public void TimestampCountsSecondsFromTheEpochInUtc()
    {
        ChatSession session = new ChatSession();
        // -1 means no timestamp has been set.
        Assert.Equal(-1, session.GetTimestampSeconds());
        // 86400 + 3600 seconds is one day and one hour, so 1970-01-02 01:00 UTC.
        session.SetTimestamp(86400 + 3600);
        Assert.Equal(new DateTime(1970, 1, 2, 1, 0, 0, DateTimeKind.Utc), session.Timestamp);
        Assert.Equal(DateTimeKind.Utc, session.Timestamp.Kind);
    }

    [Fact]
    public void PickRandomSocketTakesAListedServerAndClearsOnEmpty()
    {
        NetworkState state = new NetworkState();
        state.Sockets.Add(new ServerEntry { Host = "irc.example", Port = 6667 });
        state.PickRandomSocket();
        Assert.Equal("irc.example", state.SelectedHost);
        Assert.Equal(6667, state.SelectedPort);

        // An empty list and a null list both leave no host and port 0.
        state.Sockets.Clear();
        state.PickRandomSocket();
        Assert.Equal(string.Empty, state.SelectedHost);
        Assert.Equal(0, state.SelectedPort);

        state.Sockets = null;
        state.PickRandomSocket();
        Assert.Equal(string.Empty, state.SelectedHost);
    }

    [Fact]
    public void AccountItemShowsIdMnemonicAndLogin()
    {
        CredentialItem item = new CredentialItem { ID = 2, LoginID = "login", Mnemonic = "m", ItemType = AccountSelector.AccountListItemKind.Account };
        string expected = string.Format(StringResolver.LookupString(-2025542547), 2,
            StringResolver.LookupString(-2025542529) + "m" + StringResolver.LookupString(-2025542538), "login");
        Assert.Equal(expected, item.DisplayValue);
        // Separators show only the login; the ID and mnemonic are for accounts.
        item.ItemType = AccountSelector.AccountListItemKind.Separator;
        Assert.Equal("login", item.DisplayValue);
    }
}
