using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The connection to an IRC server: sends lines, reads lines on a background thread and raises
/// the delegate that fits each one.
/// </summary>
public sealed class CommandRouter
{
    public delegate void BlockDataHandler(ChatMessage entry, string channel);
    public delegate void EntryListHandler(ArrayList entries);
    public delegate void RefreshHandler();
    public delegate void ItemUpdateHandler(string source, string modes, string limit, string key);
    public delegate void RemoveHandler(string name);
    public delegate void SetValueHandler(string name, string channel);
    public delegate void FullUpdateHandler(string kicker, string source, string target, string reason);
    public delegate void ModeListHandler(string source, List<FlagChange> changes, string raw);
    public delegate void CreateHandler(string source, string modes, string raw);
    public delegate void ModeChangeRequestHandler(string source, List<FlagChange> changes, string raw);
    public delegate void PlainNameHandler(string name, string text);
    public delegate void TaggedTextHandler(string name, string target, string text);
    public delegate void TargetHandler(string name, string target, string text);
    public delegate void StateHandler(string name, string target, string text);
    public delegate void TopicHandler(string name, string target, string text);
    public delegate void InfoHandler(string source, string target, string text);
    public delegate void ExtendedHandler(string name, string source, string target, string kind, string value);
    public delegate void AttributeHandler(string name, string newName);
    public delegate void PayloadHandler(string name, string source, string target, string rawLine);
    public delegate void SourceHandler(string name, string message);
    public delegate void ReplaceHandler(string source, string target, string text);
    public delegate void DeleteHandler(string name, string target, string text);
    public delegate void RemoveItemHandler(string name, string message);
    public delegate void GroupHandler(string name, string source, string target, string text);
    public delegate void ResultHandler(string name, string target, string text);
    public delegate void DetailHandler(string source, string target, string text);
    public delegate void ExtraHandler(string name, string source, string target, string text);
    public delegate void RowHandler(string line);
    public delegate void LocationHandler(string name, string text);
    public delegate void TagHandler(string source, string text);
    public delegate void UserHandler(string source, string target, string text);
    public delegate void PropertyHandler(string name, string source, string key, string value);
    public delegate void StatusHandler(int code, string source, string argument, string target);
    public delegate void NumberedTextHandler(int code, string text);
    public delegate void NumberedHandler(int code, string source, string rawLine);
    public delegate void PointHandler(string source, string target, string value);
    public delegate void ScreenHandler(string text);
    public delegate void InviteHandler(string channel, ChatMessage inviter, string text);

    /// <summary>JOIN: a member, or the own account when the nick is the own one.</summary>
    public BlockDataHandler OnBlockData;
    /// <summary>353: a batch of members.</summary>
    public EntryListHandler OnEntryList;
    /// <summary>366: the end of the member names.</summary>
    public RefreshHandler OnRefresh;
    /// <summary>324: the channel modes with the l and k parameters.</summary>
    public ItemUpdateHandler OnItemUpdate;
    /// <summary>QUIT.</summary>
    public RemoveHandler OnRemove;
    /// <summary>PART.</summary>
    public SetValueHandler OnSetValue;
    /// <summary>KICK.</summary>
    public FullUpdateHandler OnFullUpdate;
    /// <summary>MODE: the k and l changes of a channel.</summary>
    public ModeListHandler OnModeChange;
    /// <summary>MODE: the plain letters of a channel.</summary>
    public CreateHandler OnSimpleMode;
    /// <summary>MODE: the member letters with their nicks.</summary>
    public ModeChangeRequestHandler OnModeChangeRequest;
    /// <summary>AWAY without a message (away-notify).</summary>
    public PlainNameHandler OnName;
    /// <summary>305.</summary>
    public TaggedTextHandler OnTaggedText;
    /// <summary>CTCP ACTION.</summary>
    public TargetHandler OnTarget;
    /// <summary>306.</summary>
    public StateHandler OnState;
    /// <summary>TOPIC.</summary>
    public TopicHandler OnTopic;
    /// <summary>NOTICE from a member to a target that is neither the channel nor the own nick.</summary>
    public InfoHandler OnInfo;
    /// <summary>DATA, REQUEST and REPLY.</summary>
    public ExtendedHandler OnExtended;
    /// <summary>NICK.</summary>
    public AttributeHandler OnAttribute;
    /// <summary>Any other command, with the raw line.</summary>
    public PayloadHandler OnPayload;
    /// <summary>AWAY with a message (away-notify).</summary>
    public SourceHandler OnSource;
    /// <summary>NOTICE from the server.</summary>
    public ReplaceHandler OnReplace;
    /// <summary>NOTICE from a member to the channel.</summary>
    public DeleteHandler OnDelete;
    /// <summary>301.</summary>
    public RemoveItemHandler OnRemoveItem;
    /// <summary>WHISPER carrying a CTCP request, and a CTCP request by PRIVMSG to the own nick.</summary>
    public GroupHandler OnGroup;
    /// <summary>PRIVMSG to the channel, CTCP included.</summary>
    public ResultHandler OnResult;
    /// <summary>332.</summary>
    public DetailHandler OnDetail;
    /// <summary>WHISPER, and PRIVMSG to the own nick without CTCP.</summary>
    public ExtraHandler OnExtra;
    /// <summary>322.</summary>
    public RowHandler OnRow;
    /// <summary>NOTICE from a member to the own nick.</summary>
    public LocationHandler OnLocation;
    /// <summary>818: the value of the property that the PROP handler stores as Nickname.</summary>
    public TagHandler OnTag;
    /// <summary>Welcome and info numerics (001-005, 251-266).</summary>
    public UserHandler OnUser;
    /// <summary>PROP.</summary>
    public PropertyHandler OnProperty;
    /// <summary>Numeric errors (403 ... 999).</summary>
    public StatusHandler OnStatus;
    /// <summary>803-805: access list replies.</summary>
    public NumberedTextHandler OnNumberedText;
    /// <summary>Every numeric, with the raw line, after the delegate that handles it.</summary>
    public NumberedHandler OnNumbered;
    /// <summary>329.</summary>
    public PointHandler OnPoint;
    /// <summary>372.</summary>
    public ScreenHandler OnScreen;
    /// <summary>INVITE.</summary>
    public InviteHandler OnInvite;

    public ItemHandler Notifier;

    public ChatSession Connection;

    public MessageCallback Output;

    private readonly object sync = new object();
    private TcpClient client;
    private StreamWriter writer;
    private BufferPool queue;
    private ConnectionState counters;
    private Timer sender;

    public void Restart()
    {
        NetworkState state = AppRuntime.GetNetworkState();
        if (this.IsConnected())
        {
            AppRuntime.ReconnectAttempts++;
        }
        this.Open(state.SelectedHost, state.SelectedPort, state.LoginId, state.Password, AppRuntime.GetRateLimiter(), AppRuntime.GetConnectionState(), state.IrcMessagesPerSec);
    }

    /// <summary>
    /// Restart's work without AppRuntime: connects, registers and starts the reader and the queue.
    /// </summary>
    internal void Open(string host, int port, string login, string password, BufferPool queue, ConnectionState counters, int linesPerSecond)
    {
        this.Close(this.client);
        this.queue = queue;
        this.counters = counters;
        queue.Clear();
        this.Output?.Invoke(host + ":" + port);
        TcpClient client = new TcpClient();
        try
        {
            client.Connect(host, port);
        }
        catch (SocketException e)
        {
            client.Close();
            this.Output?.Invoke(e.Message);
            this.Notifier?.Invoke(ChatEntry.IrcDisconnected);
            return;
        }
        StreamReader reader = new StreamReader(client.GetStream());
        lock (this.sync)
        {
            this.writer = new StreamWriter(client.GetStream());
            this.client = client;
            this.sender = new Timer(this.SendQueued, null, 0, Math.Max(1, 1000 / Math.Max(1, linesPerSecond)));
        }
        this.Notifier?.Invoke(ChatEntry.ClientIpOnOffline);
        if (!string.IsNullOrEmpty(password))
        {
            this.SendLine("PASS " + password);
        }
        this.SendLine("NICK " + login);
        this.SendLine("USER " + login + " 0 * :" + login);
        Thread thread = new Thread(() => this.Read(client, reader));
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>
    /// Sends QUIT; the reader reports the end when the server closes the connection, which is
    /// closed here if the server has not within five seconds.
    /// </summary>
    public void Disconnect()
    {
        TcpClient current = this.client;
        if (current != null)
        {
            this.SendLine("QUIT");
            Task.Delay(5000).ContinueWith(t => current.Close());
        }
    }

    public bool IsConnected()
    {
        return this.client != null;
    }

    public void SendLine(string line)
    {
        try
        {
            lock (this.sync)
            {
                this.writer.Write(line + "\r\n");
                this.writer.Flush();
            }
            this.counters.AddSent();
        }
        catch (Exception e)
        {
            this.Output?.Invoke(e.Message);
        }
    }

    public void QueueLine(string line)
    {
        this.queue.Add(line);
    }

    private void SendQueued(object state)
    {
        string line = this.queue.Take();
        if (line != null)
        {
            this.SendLine(line);
        }
    }

    /// <summary>
    /// Closes the connection when it is still the current one, so an old reader leaves a new
    /// connection alone; tells whether it was.
    /// </summary>
    private bool Close(TcpClient which)
    {
        lock (this.sync)
        {
            if (which != null && which == this.client)
            {
                this.sender.Dispose();
                this.client.Close();
                this.client = null;
                return true;
            }
            return false;
        }
    }

    private void Read(TcpClient client, StreamReader reader)
    {
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                this.counters.AddReceived();
                this.Route(line);
            }
        }
        catch (Exception e)
        {
            // A read that fails because a new connection replaced this one is no error to report.
            if (client == this.client)
            {
                this.Output?.Invoke(e.Message);
            }
        }
        // Only the end of the current connection is reported; the own nick leaves the member list.
        if (this.Close(client))
        {
            this.Output?.Invoke("QUIT");
            this.OnRemove?.Invoke(this.Connection.Account.Nick);
            this.Notifier?.Invoke(ChatEntry.IrcDisconnected);
        }
    }

    /// <summary>
    /// Splits a line into the prefix (empty when there is none), the command and the parameters,
    /// the trailing one last.
    /// </summary>
    internal static List<string> SplitLine(string line)
    {
        List<string> parts = new List<string>();
        if (line[0] != ':')
        {
            parts.Add(string.Empty);
        }
        int trailing = line.IndexOf(" :", StringComparison.Ordinal);
        string head = trailing < 0 ? line : line.Substring(0, trailing);
        parts.AddRange(head.TrimStart(':').Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        if (trailing >= 0)
        {
            parts.Add(line.Substring(trailing + 2));
        }
        return parts;
    }

    /// <summary>
    /// Splits the letters and parameters of a channel MODE: k and l changes go to settings, member
    /// letters with their nicks to members, and the plain letters come back with their signs.
    /// </summary>
    internal static string SplitModes(List<string> args, List<FlagChange> settings, List<FlagChange> members)
    {
        StringBuilder plain = new StringBuilder();
        char sign = '+';
        char shown = ' ';
        int next = 1;
        foreach (char letter in args[0])
        {
            if (letter == '+' || letter == '-')
            {
                sign = letter;
                continue;
            }
            FlagChange change = new FlagChange();
            change.Operation = sign;
            change.FlagBit = letter;
            if (FlagHelper.FlagFromLetter(letter) != 0)
            {
                change.ItemName = Arg(args, next++);
                members.Add(change);
            }
            else if (letter == 'k' || letter == 'l')
            {
                if (sign == '+' || letter == 'k')
                {
                    change.ItemName = Arg(args, next++);
                }
                settings.Add(change);
            }
            else if ("beI".IndexOf(letter) >= 0)
            {
                next++;
            }
            else
            {
                if (sign != shown)
                {
                    plain.Append(sign);
                    shown = sign;
                }
                plain.Append(letter);
            }
        }
        return plain.ToString();
    }

    /// <summary>
    /// A member from a name of 353 or JOIN: leading prefix characters become flags.
    /// </summary>
    internal static ChatMessage ToMember(string name)
    {
        ChatMessage member = new ChatMessage();
        int i = 0;
        int at;
        while (i < name.Length && (at = "+@%~.&".IndexOf(name[i])) >= 0)
        {
            int flag = FlagHelper.FlagFromLetter("vohqqQ"[at]);
            if (flag == -1)
            {
                member.HasVoice = true;
            }
            else
            {
                member.Flags |= flag;
            }
            i++;
        }
        member.Nick = name.Substring(i);
        member.DisplayName = FlagHelper.ToDisplayName(member.Nick);
        return member;
    }

    private static string Arg(List<string> args, int index)
    {
        return index < args.Count ? args[index] : string.Empty;
    }

    /// <summary>
    /// Raises the delegate that fits one incoming line; a line that fails is reported in Output.
    /// </summary>
    internal void Route(string line)
    {
        try
        {
            this.Dispatch(line);
        }
        catch (Exception e)
        {
            this.Output?.Invoke(e.Message);
        }
    }

    private void Dispatch(string line)
    {
        List<string> p = SplitLine(line);
        string source = p[0];
        string command = p[1].ToUpperInvariant();
        p.RemoveRange(0, 2);
        string nick = source.Split('!')[0];
        string first = Arg(p, 0);
        string last = p.Count > 0 ? p[p.Count - 1] : string.Empty;
        string own = this.Connection.Account.Nick;
        int code;
        if (command.Length == 3 && int.TryParse(command, out code))
        {
            this.RouteNumeric(code, source, p, last, line);
            this.OnNumbered?.Invoke(code, source, line);
            return;
        }
        switch (command)
        {
            case "PING":
                this.SendLine("PONG :" + last);
                return;
            case "JOIN":
                this.OnBlockData?.Invoke(ToMember(nick), first);
                if (nick == own)
                {
                    // Asks for the channel modes (324), which the mode handlers build on.
                    this.SendLine("MODE " + first);
                }
                return;
            case "PART":
                this.OnSetValue?.Invoke(nick, first);
                return;
            case "QUIT":
                this.OnRemove?.Invoke(nick);
                return;
            case "KICK":
                this.OnFullUpdate?.Invoke(nick, first, Arg(p, 1), Arg(p, 2));
                return;
            case "NICK":
                this.OnAttribute?.Invoke(nick, first);
                return;
            case "TOPIC":
                this.OnTopic?.Invoke(nick, first, last);
                return;
            case "PROP":
                this.OnProperty?.Invoke(nick, first, Arg(p, 1), last);
                return;
            case "INVITE":
                this.OnInvite?.Invoke(Arg(p, 1), ToMember(nick), last);
                return;
            case "DATA":
            case "REQUEST":
            case "REPLY":
                this.OnExtended?.Invoke(nick, first, p[p.Count - 3], p[p.Count - 2], last);
                return;
            case "AWAY":
                if (last.Length > 0)
                {
                    this.OnSource?.Invoke(nick, last);
                }
                else
                {
                    this.OnName?.Invoke(nick, string.Empty);
                }
                return;
            case "PRIVMSG":
                if (first == own && last.StartsWith("\u0001", StringComparison.Ordinal))
                {
                    this.OnGroup?.Invoke(nick, this.Connection.Label, first, last);
                }
                else if (first == own)
                {
                    this.OnExtra?.Invoke(nick, source, first, last);
                }
                else if (last.StartsWith("\u0001ACTION ", StringComparison.Ordinal))
                {
                    this.OnTarget?.Invoke(nick, first, last.Substring(8).TrimEnd('\u0001'));
                }
                else
                {
                    this.OnResult?.Invoke(nick, first, last);
                }
                return;
            case "WHISPER":
                if (last.StartsWith("\u0001", StringComparison.Ordinal))
                {
                    this.OnGroup?.Invoke(nick, first, Arg(p, 1), last);
                }
                else
                {
                    this.OnExtra?.Invoke(nick, first, Arg(p, 1), last);
                }
                return;
            case "NOTICE":
                if (source.IndexOf('!') < 0)
                {
                    this.OnReplace?.Invoke(source, first, last);
                }
                else if (first == this.Connection.Label)
                {
                    this.OnDelete?.Invoke(nick, first, last);
                }
                else if (first == own)
                {
                    this.OnLocation?.Invoke(nick, last);
                }
                else
                {
                    this.OnInfo?.Invoke(nick, first, last);
                }
                return;
            case "MODE":
                if (first != own)
                {
                    List<FlagChange> settings = new List<FlagChange>();
                    List<FlagChange> members = new List<FlagChange>();
                    string plain = SplitModes(p.GetRange(1, p.Count - 1), settings, members);
                    if (plain.Length > 0)
                    {
                        this.OnSimpleMode?.Invoke(nick, plain, line);
                    }
                    if (settings.Count > 0)
                    {
                        this.OnModeChange?.Invoke(nick, settings, line);
                    }
                    if (members.Count > 0)
                    {
                        this.OnModeChangeRequest?.Invoke(nick, members, line);
                    }
                    return;
                }
                break;
        }
        this.OnPayload?.Invoke(nick, source, first, line);
    }

    private void RouteNumeric(int code, string source, List<string> p, string last, string line)
    {
        string rest = string.Join(" ", p.ToArray(), 1, p.Count - 1);
        switch (code)
        {
            case 1:
                this.Connection.Account.Nick = p[0];
                this.Output?.Invoke(p[0]);
                this.SendLine("JOIN " + this.Connection.Label);
                break;
            case 301:
                this.OnRemoveItem?.Invoke(Arg(p, 1), last);
                return;
            case 305:
                this.OnTaggedText?.Invoke(p[0], p[0], last);
                return;
            case 306:
                this.OnState?.Invoke(p[0], p[0], last);
                return;
            case 322:
                this.OnRow?.Invoke(line);
                return;
            case 324:
                string limit = string.Empty;
                string key = string.Empty;
                int next = 3;
                foreach (char letter in p[2])
                {
                    if (letter == 'l')
                    {
                        limit = Arg(p, next++);
                    }
                    else if (letter == 'k')
                    {
                        key = Arg(p, next++);
                    }
                }
                this.OnItemUpdate?.Invoke(source, p[2].TrimStart('+'), limit, key);
                return;
            case 329:
                this.OnPoint?.Invoke(source, Arg(p, 1), Arg(p, 2));
                return;
            case 332:
                this.OnDetail?.Invoke(source, Arg(p, 1), last);
                return;
            case 353:
                ArrayList members = new ArrayList();
                foreach (string name in last.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    members.Add(ToMember(name));
                }
                this.OnEntryList?.Invoke(members);
                return;
            case 366:
                this.OnRefresh?.Invoke();
                return;
            case 372:
                this.OnScreen?.Invoke(last);
                return;
            case 803:
            case 804:
            case 805:
                this.OnNumberedText?.Invoke(code, rest);
                return;
            case 818:
                // Only the property that the PROP handler stores as Nickname.
                if (Arg(p, 2).ToUpper() == StringResolver.LookupString(-2025545704))
                {
                    this.OnTag?.Invoke(source, last);
                }
                return;
        }
        if (code <= 5 || (code >= 251 && code <= 266))
        {
            this.OnUser?.Invoke(source, p[0], rest);
        }
        else if (code >= 400)
        {
            this.OnStatus?.Invoke(code, source, Arg(p, 1), Arg(p, 2));
        }
    }
}
