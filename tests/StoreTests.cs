using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using sabertooth.Models;
using Xunit;

public class StoreTests : IDisposable
{
    /// <summary>
    /// A fresh folder per test, as xUnit builds a new instance each time; Dispose removes it.
    /// </summary>
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        Directory.Delete(this.folder, true);
    }

    private string PathOf(string name)
    {
        return Path.Combine(this.folder, name);
    }

    private static void SetAllFlags(object model)
    {
        // Every bool is set to true, so a flag lost on save shows as a difference from the default
        // false.
        foreach (var property in model.GetType().GetProperties().Where(p => p.PropertyType == typeof(bool)))
        {
            property.SetValue(model, true);
        }
    }

    [Fact]
    public void ConfigSavedAndLoadedKeepsEveryField()
    {
        ConfigModel config = new ConfigModel { CurrentNetwork = "net", CurrentChannelName = "#room" };
        config.User.GuestPass = "guest";
        config.User.DefaultAwayMessage = "away";
        config.User.MyMessageFormat.FontFamily = "Arial";
        config.User.MyMessageFormat.Color = "red";
        SetAllFlags(config.User.MyMessageFormat);
        SetAllFlags(config.ChatOptions.DisplaySettings);
        SetAllFlags(config.ChatOptions.EventNotifications);
        // A fractional size checks that FontSize is not rounded on the way.
        config.ChatOptions.DisplaySettings.FontSize = 13.5;
        config.ChatOptions.DisplaySettings.CPMaxMessages = 200;

        ConfigStorage.Save(this.PathOf("config.json"), config);
        ConfigModel loaded = ConfigStorage.Load<ConfigModel>(this.PathOf("config.json"), true);

        // Comparing the JSON forms checks every field without needing equality on the models.
        Assert.Equal(JsonConvert.SerializeObject(config), JsonConvert.SerializeObject(loaded));
        Assert.True(loaded.ChatOptions.EventNotifications.PlaySoundOnNewWhisp);
    }

    [Fact]
    public void MissingOrEmptyFileGivesNewModelOnlyWhenAsked()
    {
        File.WriteAllText(this.PathOf("empty.json"), string.Empty);
        // A missing file gives a new model when asked; an empty file is treated the same.
        Assert.NotNull(ConfigStorage.Load<ConfigModel>(this.PathOf("missing.json"), true).User);
        ConfigModel fresh = ConfigStorage.Load<ConfigModel>(this.PathOf("empty.json"), true);
        // The settings window lists 12 and takes a limit of 25 and up.
        Assert.Equal(12, fresh.ChatOptions.DisplaySettings.FontSize);
        Assert.True(fresh.ChatOptions.DisplaySettings.CPMaxMessages >= 25);
        // Without asking, both a missing and an empty file give null.
        Assert.Null(ConfigStorage.Load<RecentChannelsModel>(this.PathOf("missing.json"), false));
        Assert.Null(ConfigStorage.Load<RecentChannelsModel>(this.PathOf("empty.json"), false));
    }

    [Fact]
    public void ServersFileRoundTrips()
    {
        IRCmServersModel servers = new IRCmServersModel { CurrentNetworkName = "net" };
        servers.Servers.Add(new IRCmServerInfo { NetworkServerName = "net", IRCMessagesPerSec = 4, IsOper = true });
        servers.Servers[0].SocketAddr.Add(new SocketAddrInfo { DomainOrIP = "irc.example", Port = 6667 });
        servers.SaveToFile(this.PathOf("servers.json"));

        IRCmServersModel loaded = ConfigStorage.Load<IRCmServersModel>(this.PathOf("servers.json"), true);

        Assert.Equal(JsonConvert.SerializeObject(servers), JsonConvert.SerializeObject(loaded));
    }

    [Fact]
    public void AccountsSurviveSaveAndLoadSortedWithSelection()
    {
        AccountStore store = new AccountStore();
        store.Load(this.PathOf("credentials.json"));
        // Added out of Id order; the reload lists them sorted by Id, b2 before c.
        store.AddAccount("net", new AccountRecord { Id = 3, Lid = "c", Pwd = "kept", Storepass = true });
        store.AddAccount("net", new AccountRecord { Id = 1, Lid = "a" });
        // Pwd is written only with Storepass, so "dropped" comes back null.
        store.AddAccount("net", new AccountRecord { Id = 2, Lid = "b", Pwd = "dropped" });
        Assert.True(store.UpdateAccount("net", 2, new AccountRecord { Id = 2, Lid = "b2", Pwd = "dropped", Mnemonic = "m" }));
        Assert.True(store.RemoveAccount("net", 1));
        store.Save();
        // Set after Save yet present after reload, so the selection is written on its own.
        store.FindNetwork("net").SetSelectedAccountId(3);

        AccountStore reloaded = new AccountStore();
        reloaded.Load(this.PathOf("credentials.json"));

        Assert.Equal(new[] { "b2", "c" }, reloaded["net"].Select(record => record.Lid));
        Assert.Equal("m", reloaded.FindAccount("net", 2).Mnemonic);
        Assert.Null(reloaded.FindAccount("net", 2).Pwd);
        Assert.Equal("kept", reloaded.FindAccount("net", 3).Pwd);
        Assert.Equal(3, reloaded.FindNetwork("net").GetSelectedAccountId());
    }

    [Fact]
    public void UnknownOrNullNetworkFindsNothing()
    {
        AccountStore store = new AccountStore();
        store.Load(this.PathOf("credentials.json"));
        store.AddAccount("net", new AccountRecord { Id = 1 });

        // A null or unknown network gives an empty list rather than an exception.
        Assert.Empty(store[null]);
        Assert.Empty(store["other"]);
        Assert.Null(store.FindNetwork(null));
        Assert.Null(store.FindAccount("net", 2));
        Assert.False(store.UpdateAccount(null, 1, new AccountRecord { Id = 1 }));
        Assert.False(store.UpdateAccount("net", 2, new AccountRecord { Id = 2 }));
        Assert.False(store.RemoveAccount("other", 1));
    }

    [Fact]
    public void NextAccountIdIsTheLowestUnused()
    {
        AccountStore store = new AccountStore();
        Assert.Equal(1, store.NextAccountId("net"));
        store.AddAccount("net", new AccountRecord { Id = 1 });
        store.AddAccount("net", new AccountRecord { Id = 2 });
        Assert.Equal(3, store.NextAccountId("net"));
        store.RemoveAccount("net", 1);
        // Removing 1 frees it again, since the lowest free Id is taken.
        Assert.Equal(1, store.NextAccountId("net"));
    }

    [Fact]
    public void RecentChannelsNewestFirstOncePerNameAcrossARestart()
    {
        DateTime start = new DateTime(2024, 1, 1);
        RecentChannelList recent = new RecentChannelList();
        recent.AddToRecentlyCreatedChannelsList(start, "#a");
        recent.AddToRecentlyCreatedChannelsList(start.AddHours(1), "#b");
        // "#a" again replaces its earlier entry with the newer time, so the count stays 2.
        recent.AddToRecentlyCreatedChannelsList(start.AddHours(2), "#a");
        Assert.Equal(2, recent.Count());

        // Saved and loaded the way SaveRecentChannels and LoadRecentChannels do it.
        RecentChannelsModel model = new RecentChannelsModel();
        recent.GetFirst();
        while (recent.HasMoreElements())
        {
            string name = recent.GetNextElement();
            // Reading the time stamp does not advance the walk.
            Assert.Equal(recent.GetNextTimeStamp(), recent.GetNextTimeStamp());
            model.RecentChannels.Add(new RecentChannel { ChannelName = name, Timestamp = recent.GetNextTimeStamp().Value });
        }
        ConfigStorage.Save(this.PathOf("recent.json"), model);
        recent.ClearHash();
        Assert.Equal(0, recent.Count());
        // Order comes from the stored times, not from the order entries are added back.
        foreach (RecentChannel channel in ConfigStorage.Load<RecentChannelsModel>(this.PathOf("recent.json"), false).RecentChannels)
        {
            recent.AddToRecentlyCreatedChannelsList(channel.Timestamp, channel.ChannelName);
        }

        recent.GetFirst();
        Assert.Equal("#a", recent.GetNextElement());
        Assert.Equal(start.AddHours(2), recent.GetNextTimeStamp());
        Assert.Equal("#b", recent.GetNextElement());
        Assert.Equal(start.AddHours(1), recent.GetNextTimeStamp());
        Assert.False(recent.HasMoreElements());
    }

    // The Up and Down handlers of MainWindow2 and ChatPanel.
    private static string Up(InputHistory history, string text)
    {
        // While a walk is under way, Up steps to an older line.
        if (history.StepBack())
        {
            return history.Current();
        }
        // Otherwise a walk starts from the typed text; an empty history leaves the text as it is.
        return history.CanStartWalk() ? history.StartWalk(text) : text;
    }

    private static string Down(InputHistory history, string text)
    {
        return history.StepForward() ? history.Current() : text;
    }

    [Fact]
    public void UpAndDownWalkTheTypedLinesAndStopAtBothEnds()
    {
        InputHistory history = new InputHistory();
        Assert.Equal("x", Up(history, "x"));
        Assert.Equal("x", Down(history, "x"));

        history.Add("one");
        history.Add("two");
        Assert.Equal("two", Up(history, "draft"));
        Assert.Equal("one", Up(history, "two"));
        // At the oldest line Up stays there.
        Assert.Equal("one", Up(history, "one"));
        Assert.Equal("two", Down(history, "one"));
        // Down past the newest line brings back the draft saved when the walk began.
        Assert.Equal("draft", Down(history, "two"));
        Assert.Equal("draft", Down(history, "draft"));

        Assert.Equal("two", Up(history, "draft"));
        // Adding a line ends the walk, so the next Up starts from the newest.
        history.Add("three");
        Assert.Equal("three", Up(history, string.Empty));
    }
}
