using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

/// <summary>
/// One ngircd serves the whole class, while xUnit builds a new instance, with a fresh router and
/// queues, for every test.
/// </summary>
public class RouterTests : IClassFixture<IrcServer>
{
    private readonly IrcServer server;
    private readonly BlockingCollection<string> events = new BlockingCollection<string>();
    /// <summary>
    /// Expect takes from events; all keeps everything, including what Expect passed over, for later
    /// DoesNotContain checks.
    /// </summary>
    private readonly ConcurrentQueue<string> all = new ConcurrentQueue<string>();
    private readonly CommandRouter router = new CommandRouter();

    public RouterTests(IrcServer server)
    {
        this.server = server;
        this.router.Connection = new ChatSession();
        this.router.Connection.Account = new ChatMessage();
        this.router.Connection.Account.Nick = "me";
        this.router.Connection.Label = "#t";
        CommandRouter r = this.router;
        r.Notifier = e => this.Add("Notify", e);
        r.Output = m => this.Add("Output", m);
        r.OnJoin = (e, c) => this.Add("Join", e.Nick, c, e.Nick == r.Connection.Account.Nick);
        // Each member shows as nick, flags and voice, e.g. "peer 16 False".
        r.OnNames = l => this.Add("Names", string.Join(",", l.Cast<ChatMessage>().Select(m => m.Nick + " " + m.Flags + " " + m.HasVoice)));
        r.OnEndOfNames = () => this.Add("EndOfNames");
        r.OnChannelModeReply = (s, m, l, k) => this.Add("ChannelModeReply", s, m, l, k);
        r.OnQuit = n => this.Add("Quit", n);
        r.OnPart = (n, c) => this.Add("Part", n, c);
        r.OnKick = (k, s, t, why) => this.Add("Kick", k, s, t, why);
        r.OnKeyAndLimitModes = (s, l, raw) => this.Add("KeyAndLimitModes", s, Changes(l));
        r.OnChannelModes = (s, m, raw) => this.Add("ChannelModes", s, m);
        r.OnMemberModes = (s, l, raw) => this.Add("MemberModes", s, Changes(l));
        r.OnBack = (n, x) => this.Add("Back", n, x);
        r.OnUnawayReply = (n, t, x) => this.Add("305", n, t, x);
        r.OnAction = (n, t, x) => this.Add("Action", n, t, x);
        r.OnNowAwayReply = (n, t, x) => this.Add("306", n, t, x);
        r.OnTopic = (n, t, x) => this.Add("Topic", n, t, x);
        r.OnBoardNotice = (s, t, x) => this.Add("BoardNotice", s, t, x);
        r.OnData = (n, s, t, k, v) => this.Add("Data", n, s, t, k, v);
        r.OnNick = (n, x) => this.Add("Nick", n, x);
        r.OnOtherCommand = (n, s, t, raw) => this.Add("OtherCommand", n, s, t, raw);
        r.OnAway = (n, x) => this.Add("Away", n, x);
        r.OnServerNotice = (s, t, x) => this.Add("ServerNotice", s, t, x);
        r.OnChannelNotice = (n, t, x) => this.Add("Notice", n, t, x);
        r.OnAwayReply = (n, x) => this.Add("301", n, x);
        r.OnCtcpRequest = (n, s, t, x) => this.Add("CtcpRequest", n, s, t, x);
        r.OnChannelMessage = (n, t, x) => this.Add("ChannelMessage", n, t, x);
        r.OnTopicReply = (s, t, x) => this.Add("332", s, t, x);
        r.OnWhisper = (n, s, t, x) => this.Add("Whisper", n, s, t, x);
        r.OnListReply = raw => this.Add("322", raw);
        r.OnPrivateNotice = (n, x) => this.Add("PrivateNotice", n, x);
        r.OnNicknameReply = (s, x) => this.Add("818", s, x);
        r.OnServerInfo = (s, t, x) => this.Add("ServerInfo", s, t, x);
        r.OnProp = (n, s, k, v) => this.Add("Prop", n, s, k, v);
        r.OnError = (c, s, a, t) => this.Add("Error", c, s, a, t);
        r.OnAccessReply = (c, x) => this.Add("Access", c, x);
        r.OnNumeric = (c, s, raw) => this.Add("Numeric", c, s, raw);
        r.OnCreationTime = (s, t, v) => this.Add("329", s, t, v);
        r.OnMotd = x => this.Add("372", x);
        r.OnInvite = (c, m, x) => this.Add("Invite", c, m.Nick, m.DisplayName, x);
    }

    private void Add(params object[] parts)
    {
        this.events.Add(string.Join("|", parts));
        this.all.Enqueue(string.Join("|", parts));
    }

    private static string Changes(List<FlagChange> changes)
    {
        // Each change reads as sign, letter, space and item, e.g. "+v me", or "-l " when there is
        // no item.
        return string.Join(",", changes.Select(c => c.Operation + "" + c.FlagBit + " " + c.ItemName));
    }

    /// <summary>
    /// Waits up to five seconds for the event, passing over others.
    /// </summary>
    private void Expect(string expected)
    {
        List<string> seen = new List<string>();
        string e;
        // Five seconds with no event ends the wait; each arrival restarts it.
        while (this.events.TryTake(out e, 5000))
        {
            if (e == expected)
            {
                return;
            }
            seen.Add(e);
        }
        Assert.Fail(expected + " not among: " + string.Join("; ", seen));
    }

    private void Open(string login, int port)
    {
        // The last argument is the send rate; lines over 2048 characters are cut.
        this.router.Open("127.0.0.1", port, login, "pw", new BufferPool(16, 2048), new ConnectionState(), 10);
    }

    [Fact]
    public void RegistersJoinsAndRoutesWhatAnotherMemberSends()
    {
        using TcpClient client = new TcpClient("127.0.0.1", this.server.Port);
        client.ReceiveTimeout = 5000;
        StreamReader reader = new StreamReader(client.GetStream());
        StreamWriter peer = new StreamWriter(client.GetStream());
        peer.AutoFlush = true;
        peer.Write("PASS pw\r\nNICK peer\r\nUSER peer 0 * :peer\r\nJOIN #t\r\n");
        // Reads up to the end of NAMES so peer is already in #t, with its flag, when me joins.
        while (!reader.ReadLine().Contains(" 366 "))
        {
        }
        // The Join self check reads True only if the router takes its own nick from the login
        // given to Open.
        this.router.Connection.Account.Nick = "?";
        this.Open("me", this.server.Port);
        // The first notice on connecting is ClientIpOnOffline; IrcConnected never comes, as the
        // last assert checks.
        this.Expect("Notify|ClientIpOnOffline");
        this.Expect("Join|me|#t|True");
        this.Expect("Names|me 0 False,peer 16 False");
        this.Expect("EndOfNames");
        this.Expect("ChannelModeReply|irc.test|||");
        peer.Write("PRIVMSG #t :hello\r\nPRIVMSG #t :\u0001ACTION waves\u0001\r\nNOTICE #t :note\r\nTOPIC #t :new topic\r\n"
            + "NICK peer2\r\nMODE #t +v me\r\nKICK #t me :bye\r\n");
        this.Expect("ChannelMessage|peer|#t|hello");
        this.Expect("Action|peer|#t|waves");
        this.Expect("Notice|peer|#t|note");
        this.Expect("Topic|peer|#t|new topic");
        // The Nick event carries the old name; later events come from peer2.
        this.Expect("Nick|peer|peer2");
        this.Expect("MemberModes|peer2|+v me");
        this.Expect("Kick|peer2|#t|me|bye");
        // After the kick the router is no longer in #t and has to rejoin.
        this.router.SendLine("JOIN #t");
        this.Expect("Join|me|#t|True");
        peer.Write("PART #t :later\r\n");
        this.Expect("Part|peer2|#t");
        this.router.Disconnect();
        // Disconnect reports the router's own Quit before IrcDisconnected.
        this.Expect("Quit|me");
        this.Expect("Notify|IrcDisconnected");
        Assert.False(this.router.IsConnected());
        Assert.DoesNotContain("Notify|IrcConnected", this.all);
    }

    [Fact]
    public void QueuedLinesLeaveAtTheGivenRate()
    {
        BufferPool queue = new BufferPool(16, 2048);
        this.router.Open("127.0.0.1", this.server.Port, "rate", "pw", queue, new ConnectionState(), 10);
        this.Expect("Join|rate|#t|True");
        Stopwatch watch = Stopwatch.StartNew();
        for (int i = 0; i < 10; i++)
        {
            this.router.QueueLine("PING " + i);
        }
        // Right after queuing, at least nine of the ten lines are still waiting; only one may have
        // left.
        Assert.True(queue.Count() >= 9);
        // The PONG for 9 comes last, so all ten have gone out; at rate 10 that is nine gaps of 100
        // ms, checked with slack as 800 ms.
        this.Expect("OtherCommand|irc.test|irc.test|irc.test|:irc.test PONG irc.test :9");
        Assert.True(watch.ElapsedMilliseconds >= 800, watch.ElapsedMilliseconds + " ms");
        this.router.Disconnect();
    }

    [Fact]
    public void RefusedPortIsReportedAndLeavesItDisconnected()
    {
        int port = IrcServer.FreePort();
        // Nothing listens on a fresh free port, so the connect is refused.
        this.Open("me", port);
        Assert.False(this.router.IsConnected());
        // Read without waiting, so Open must have reported all three events before it returned.
        string[] lines = this.events.ToArray();
        Assert.Equal(3, lines.Length);
        Assert.Equal("Output|127.0.0.1:" + port, lines[0]);
        Assert.StartsWith("Output|Connection refused", lines[1]);
        Assert.Equal("Notify|IrcDisconnected", lines[2]);
    }

    [Fact]
    public void ReplacedConnectionStaysQuietAndAFailingLineIsPassedOver()
    {
        this.Open("old", this.server.Port);
        this.Expect("Join|old|#t|True");
        // Rate 0 still lets queued lines out, as the PING below shows.
        this.router.Open("127.0.0.1", this.server.Port, "new", "pw", new BufferPool(16, 2048), new ConnectionState(), 0);
        // Closing the replaced connection must not raise IrcDisconnected, as checked below.
        this.Expect("Join|new|#t|True");
        this.router.QueueLine("PING zero");
        this.Expect("OtherCommand|irc.test|irc.test|irc.test|:irc.test PONG irc.test :zero");
        // A MODE with no mode argument fails inside Route; the error goes to Output and the next
        // line is still routed.
        this.router.Route(":p!u@h MODE #t");
        this.router.Route(":p!u@h PRIVMSG #t :next");
        this.Expect("ChannelMessage|p|#t|next");
        Assert.Contains(this.all, e => e.StartsWith("Output|Index was out of range"));
        Assert.True(this.router.IsConnected());
        Assert.DoesNotContain("Notify|IrcDisconnected", this.all);
        this.router.Disconnect();
        this.Expect("Notify|IrcDisconnected");
    }

    [Fact]
    public void QueueKeepsOrderAndCutsLongLines()
    {
        // The second argument is the longest line kept; the first, 1, does not stop a second Add.
        BufferPool queue = new BufferPool(1, 4);
        queue.Add("abcdef");
        queue.Add("xy");
        Assert.Equal(2, queue.Count());
        Assert.Equal("abcd", queue.Take());
        Assert.Equal("xy", queue.Take());
        // Take on an empty queue returns null.
        Assert.Null(queue.Take());
    }

    /// <summary>
    /// Text after " :" is one parameter, spaces and later colons included; without a prefix the
    /// first part is empty.
    /// </summary>
    [Theory]
    [InlineData(":n!u@h PRIVMSG #c :hi there :)", "n!u@h|PRIVMSG|#c|hi there :)")]
    [InlineData("PING :x", "|PING|x")]
    [InlineData(":srv 366 me #c", "srv|366|me|#c")]
    [InlineData(":n!u@h AWAY :", "n!u@h|AWAY|")]
    public void LinesSplitIntoPrefixCommandAndParameters(string line, string parts)
    {
        Assert.Equal(parts, string.Join("|", CommandRouter.SplitLine(line)));
    }

    [Fact]
    public void ModeSplitsIntoPlainLettersSettingsAndMembers()
    {
        List<FlagChange> settings = new List<FlagChange>();
        List<FlagChange> members = new List<FlagChange>();
        // b takes *!*@x and lands in neither list; -l takes no argument, so o gets him.
        List<string> args = new List<string> { "+mvbl-k+h-tlo", "me", "*!*@x", "10", "key", "you", "him" };
        Assert.Equal("+m-t", CommandRouter.SplitModes(args, settings, members));
        Assert.Equal("+l 10,-k key,-l ", Changes(settings));
        Assert.Equal("+v me,+h you,-o him", Changes(members));
    }

    /// <summary>
    /// "+" sets voice rather than a flag; "&gt;" is no prefix and stays in the nick with no flags.
    /// </summary>
    [Theory]
    [InlineData("@%me", "me", 24, false)]
    [InlineData("+~you", "you", 32, true)]
    [InlineData(".&x", "x", 96, false)]
    [InlineData(">guest", ">guest", 0, false)]
    public void NamePrefixesBecomeFlags(string name, string nick, int flags, bool voice)
    {
        ChatMessage member = CommandRouter.ToMember(name);
        Assert.Equal(nick, member.Nick);
        Assert.Equal(FlagHelper.ToDisplayName(nick), member.DisplayName);
        Assert.Equal(flags, member.Flags);
        Assert.Equal(voice, member.HasVoice);
    }

    /// <summary>
    /// CTCP requests carry the channel label #t as source even in a private message; AWAY without
    /// text is Back; a sender without "!" makes a ServerNotice.
    /// </summary>
    [Theory]
    [InlineData(":p!u@h PRIVMSG me :hi", "Whisper|p|p!u@h|me|hi")]
    [InlineData(":p!u@h PRIVMSG me :\u0001VERSION\u0001", "CtcpRequest|p|#t|me|\u0001VERSION\u0001")]
    [InlineData(":p!u@h WHISPER #t me :\u0001TIME\u0001", "CtcpRequest|p|#t|me|\u0001TIME\u0001")]
    [InlineData(":p!u@h WHISPER #t me :psst", "Whisper|p|#t|me|psst")]
    [InlineData(":irc.test NOTICE me :mind", "ServerNotice|irc.test|me|mind")]
    [InlineData(":p!u@h NOTICE me :to me", "PrivateNotice|p|to me")]
    [InlineData(":p!u@h NOTICE board :open 7", "BoardNotice|p|board|open 7")]
    [InlineData(":p!u@h AWAY :gone", "Away|p|gone")]
    [InlineData(":p!u@h AWAY", "Back|p|")]
    [InlineData(":p!u@h QUIT :bye", "Quit|p")]
    [InlineData(":me!u@h MODE me :+i", "OtherCommand|me|me!u@h|me|:me!u@h MODE me :+i")]
    [InlineData(":p!u@h PROP #t TOPIC :new", "Prop|p|#t|TOPIC|new")]
    [InlineData(":p!u@h DATA #t me KIND :value", "Data|p|#t|me|KIND|value")]
    [InlineData(":p!u@h INVITE me :#x", "Invite|#x|p|p|#x")]
    [InlineData(":irc.test 002 me :Your host", "ServerInfo|irc.test|me|Your host")]
    [InlineData(":irc.test 301 me p :out", "301|p|out")]
    [InlineData(":irc.test 305 me :back", "305|me|me|back")]
    [InlineData(":irc.test 306 me :away", "306|me|me|away")]
    [InlineData(":irc.test 322 me #t 3 :talk", "322|:irc.test 322 me #t 3 :talk")]
    [InlineData(":irc.test 324 me #t +ntlk 10 key", "ChannelModeReply|irc.test|ntlk|10|key")]
    [InlineData(":irc.test 329 me #t 86400", "329|irc.test|#t|86400")]
    [InlineData(":irc.test 332 me #t :topic", "332|irc.test|#t|topic")]
    [InlineData(":irc.test 372 me :- motd", "372|- motd")]
    [InlineData(":irc.test 441 me p #t :not there", "Error|441|irc.test|p|#t")]
    [InlineData(":irc.test 804 me #t p :added", "Access|804|#t p added")]
    public void EachLineReachesItsHandler(string line, string expected)
    {
        // With OnNumeric off, every line must produce exactly one event.
        this.router.OnNumeric = null;
        this.router.Route(line);
        Assert.Equal(new[] { expected }, this.events.ToArray());
    }

    [Fact]
    public void EveryNumericAlsoReachesOnNumericAnd818OnlyForTheNicknameKey()
    {
        // 818 reaches OnNicknameReply only for this key; any other key reaches OnNumeric alone,
        // and OnNumeric always comes after the specific handler.
        string key = StringResolver.LookupString(-2025545704);
        this.router.Route(":irc.test 322 me #t 3 :talk");
        this.router.Route(":irc.test 818 me #t OWNERKEY :value");
        this.router.Route(":irc.test 818 me #t " + key + " :nick");
        Assert.Equal(new[]
        {
            "322|:irc.test 322 me #t 3 :talk",
            "Numeric|322|irc.test|:irc.test 322 me #t 3 :talk",
            "Numeric|818|irc.test|:irc.test 818 me #t OWNERKEY :value",
            "818|irc.test|nick",
            "Numeric|818|irc.test|:irc.test 818 me #t " + key + " :nick"
        }, this.events.ToArray());
    }
}
