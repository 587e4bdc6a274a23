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
    public delegate void JoinHandler(ChatMessage entry, string channel);
    public delegate void NamesHandler(ArrayList entries);
    public delegate void EndOfNamesHandler();
    public delegate void ChannelModeReplyHandler(string source, string modes, string limit, string key);
    public delegate void QuitHandler(string name);
    public delegate void PartHandler(string name, string channel);
    public delegate void KickHandler(string kicker, string source, string target, string reason);
    public delegate void KeyAndLimitModesHandler(string source, List<FlagChange> changes, string raw);
    public delegate void ChannelModesHandler(string source, string modes, string raw);
    public delegate void MemberModesHandler(string source, List<FlagChange> changes, string raw);
    public delegate void BackHandler(string name, string text);
    public delegate void UnawayReplyHandler(string name, string target, string text);
    public delegate void ActionHandler(string name, string target, string text);
    public delegate void NowAwayReplyHandler(string name, string target, string text);
    public delegate void TopicHandler(string name, string target, string text);
    public delegate void BoardNoticeHandler(string source, string target, string text);
    public delegate void DataHandler(string name, string source, string target, string kind, string value);
    public delegate void NickHandler(string name, string newName);
    public delegate void OtherCommandHandler(string name, string source, string target, string rawLine);
    public delegate void AwayHandler(string name, string message);
    public delegate void ServerNoticeHandler(string source, string target, string text);
    public delegate void ChannelNoticeHandler(string name, string target, string text);
    public delegate void AwayReplyHandler(string name, string message);
    public delegate void CtcpRequestHandler(string name, string source, string target, string text);
    public delegate void ChannelMessageHandler(string name, string target, string text);
    public delegate void TopicReplyHandler(string source, string target, string text);
    public delegate void WhisperHandler(string name, string source, string target, string text);
    public delegate void ListReplyHandler(string line);
    public delegate void PrivateNoticeHandler(string name, string text);
    public delegate void NicknameReplyHandler(string source, string text);
    public delegate void ServerInfoHandler(string source, string target, string text);
    public delegate void PropHandler(string name, string source, string key, string value);
    public delegate void ErrorHandler(int code, string source, string argument, string target);
    public delegate void AccessReplyHandler(int code, string text);
    public delegate void NumericHandler(int code, string source, string rawLine);
    public delegate void CreationTimeHandler(string source, string target, string value);
    public delegate void MotdHandler(string text);
    public delegate void InviteHandler(string channel, ChatMessage inviter, string text);

    /// <summary>JOIN: a member, or the own account when the nick is the own one.</summary>
    public JoinHandler OnJoin;
    /// <summary>353: a batch of members.</summary>
    public NamesHandler OnNames;
    /// <summary>366: the end of the member names.</summary>
    public EndOfNamesHandler OnEndOfNames;
    /// <summary>324: the channel modes with the l and k parameters.</summary>
    public ChannelModeReplyHandler OnChannelModeReply;
    /// <summary>QUIT.</summary>
    public QuitHandler OnQuit;
    /// <summary>PART.</summary>
    public PartHandler OnPart;
    /// <summary>KICK.</summary>
    public KickHandler OnKick;
    /// <summary>MODE: the k and l changes of a channel.</summary>
    public KeyAndLimitModesHandler OnKeyAndLimitModes;
    /// <summary>MODE: the plain letters of a channel.</summary>
    public ChannelModesHandler OnChannelModes;
    /// <summary>MODE: the member letters with their nicks.</summary>
    public MemberModesHandler OnMemberModes;
    /// <summary>AWAY without a message (away-notify).</summary>
    public BackHandler OnBack;
    /// <summary>305.</summary>
    public UnawayReplyHandler OnUnawayReply;
    /// <summary>CTCP ACTION.</summary>
    public ActionHandler OnAction;
    /// <summary>306.</summary>
    public NowAwayReplyHandler OnNowAwayReply;
    /// <summary>TOPIC.</summary>
    public TopicHandler OnTopic;
    /// <summary>NOTICE from a member to a target that is neither the channel nor the own nick.</summary>
    public BoardNoticeHandler OnBoardNotice;
    /// <summary>DATA, REQUEST and REPLY.</summary>
    public DataHandler OnData;
    /// <summary>NICK.</summary>
    public NickHandler OnNick;
    /// <summary>Any other command, with the raw line.</summary>
    public OtherCommandHandler OnOtherCommand;
    /// <summary>AWAY with a message (away-notify).</summary>
    public AwayHandler OnAway;
    /// <summary>NOTICE from the server.</summary>
    public ServerNoticeHandler OnServerNotice;
    /// <summary>NOTICE from a member to the channel.</summary>
    public ChannelNoticeHandler OnChannelNotice;
    /// <summary>301.</summary>
    public AwayReplyHandler OnAwayReply;
    /// <summary>WHISPER carrying a CTCP request, and a CTCP request by PRIVMSG to the own nick.</summary>
    public CtcpRequestHandler OnCtcpRequest;
    /// <summary>PRIVMSG to the channel, CTCP included.</summary>
    public ChannelMessageHandler OnChannelMessage;
    /// <summary>332.</summary>
    public TopicReplyHandler OnTopicReply;
    /// <summary>WHISPER, and PRIVMSG to the own nick without CTCP.</summary>
    public WhisperHandler OnWhisper;
    /// <summary>322.</summary>
    public ListReplyHandler OnListReply;
    /// <summary>NOTICE from a member to the own nick.</summary>
    public PrivateNoticeHandler OnPrivateNotice;
    /// <summary>818: the value of the property that the PROP handler stores as Nickname.</summary>
    public NicknameReplyHandler OnNicknameReply;
    /// <summary>Welcome and info numerics (001-005, 251-266).</summary>
    public ServerInfoHandler OnServerInfo;
    /// <summary>PROP.</summary>
    public PropHandler OnProp;
    /// <summary>Numeric errors (403 ... 999).</summary>
    public ErrorHandler OnError;
    /// <summary>803-805: access list replies.</summary>
    public AccessReplyHandler OnAccessReply;
    /// <summary>Every numeric, with the raw line, after the delegate that handles it.</summary>
    public NumericHandler OnNumeric;
    /// <summary>329.</summary>
    public CreationTimeHandler OnCreationTime;
    /// <summary>372.</summary>
    public MotdHandler OnMotd;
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
            this.OnQuit?.Invoke(this.Connection.Account.Nick);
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
            this.OnNumeric?.Invoke(code, source, line);
            return;
        }
        switch (command)
        {
            case "PING":
                this.SendLine("PONG :" + last);
                return;
            case "JOIN":
                this.OnJoin?.Invoke(ToMember(nick), first);
                if (nick == own)
                {
                    // Asks for the channel modes (324), which the mode handlers build on.
                    this.SendLine("MODE " + first);
                }
                return;
            case "PART":
                this.OnPart?.Invoke(nick, first);
                return;
            case "QUIT":
                this.OnQuit?.Invoke(nick);
                return;
            case "KICK":
                this.OnKick?.Invoke(nick, first, Arg(p, 1), Arg(p, 2));
                return;
            case "NICK":
                this.OnNick?.Invoke(nick, first);
                return;
            case "TOPIC":
                this.OnTopic?.Invoke(nick, first, last);
                return;
            case "PROP":
                this.OnProp?.Invoke(nick, first, Arg(p, 1), last);
                return;
            case "INVITE":
                this.OnInvite?.Invoke(Arg(p, 1), ToMember(nick), last);
                return;
            case "DATA":
            case "REQUEST":
            case "REPLY":
                this.OnData?.Invoke(nick, first, p[p.Count - 3], p[p.Count - 2], last);
                return;
            case "AWAY":
                if (last.Length > 0)
                {
                    this.OnAway?.Invoke(nick, last);
                }
                else
                {
                    this.OnBack?.Invoke(nick, string.Empty);
                }
                return;
            case "PRIVMSG":
                if (first == own && last.StartsWith("\u0001", StringComparison.Ordinal))
                {
                    this.OnCtcpRequest?.Invoke(nick, this.Connection.Label, first, last);
                }
                else if (first == own)
                {
                    this.OnWhisper?.Invoke(nick, source, first, last);
                }
                else if (last.StartsWith("\u0001ACTION ", StringComparison.Ordinal))
                {
                    this.OnAction?.Invoke(nick, first, last.Substring(8).TrimEnd('\u0001'));
                }
                else
                {
                    this.OnChannelMessage?.Invoke(nick, first, last);
                }
                return;
            case "WHISPER":
                if (last.StartsWith("\u0001", StringComparison.Ordinal))
                {
                    this.OnCtcpRequest?.Invoke(nick, first, Arg(p, 1), last);
                }
                else
                {
                    this.OnWhisper?.Invoke(nick, first, Arg(p, 1), last);
                }
                return;
            case "NOTICE":
                if (source.IndexOf('!') < 0)
                {
                    this.OnServerNotice?.Invoke(source, first, last);
                }
                else if (first == this.Connection.Label)
                {
                    this.OnChannelNotice?.Invoke(nick, first, last);
                }
                else if (first == own)
                {
                    this.OnPrivateNotice?.Invoke(nick, last);
                }
                else
                {
                    this.OnBoardNotice?.Invoke(nick, first, last);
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
                        this.OnChannelModes?.Invoke(nick, plain, line);
                    }
                    if (settings.Count > 0)
                    {
                        this.OnKeyAndLimitModes?.Invoke(nick, settings, line);
                    }
                    if (members.Count > 0)
                    {
                        this.OnMemberModes?.Invoke(nick, members, line);
                    }
                    return;
                }
                break;
        }
        this.OnOtherCommand?.Invoke(nick, source, first, line);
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
                this.OnAwayReply?.Invoke(Arg(p, 1), last);
                return;
            case 305:
                this.OnUnawayReply?.Invoke(p[0], p[0], last);
                return;
            case 306:
                this.OnNowAwayReply?.Invoke(p[0], p[0], last);
                return;
            case 322:
                this.OnListReply?.Invoke(line);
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
                this.OnChannelModeReply?.Invoke(source, p[2].TrimStart('+'), limit, key);
                return;
            case 329:
                this.OnCreationTime?.Invoke(source, Arg(p, 1), Arg(p, 2));
                return;
            case 332:
                this.OnTopicReply?.Invoke(source, Arg(p, 1), last);
                return;
            case 353:
                ArrayList members = new ArrayList();
                foreach (string name in last.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    members.Add(ToMember(name));
                }
                this.OnNames?.Invoke(members);
                return;
            case 366:
                this.OnEndOfNames?.Invoke();
                return;
            case 372:
                this.OnMotd?.Invoke(last);
                return;
            case 803:
            case 804:
            case 805:
                this.OnAccessReply?.Invoke(code, rest);
                return;
            case 818:
                // Only the property that the PROP handler stores as Nickname.
                if (Arg(p, 2).ToUpper() == StringResolver.LookupString(-2025545704))
                {
                    this.OnNicknameReply?.Invoke(source, last);
                }
                return;
        }
        if (code <= 5 || (code >= 251 && code <= 266))
        {
            this.OnServerInfo?.Invoke(source, p[0], rest);
        }
        else if (code >= 400)
        {
            this.OnError?.Invoke(code, source, Arg(p, 1), Arg(p, 2));
        }
    }
}
