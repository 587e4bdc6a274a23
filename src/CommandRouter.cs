using System;
using System.Collections;
using System.Collections.Generic;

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
    /// <summary>WHISPER carrying a CTCP request.</summary>
    public GroupHandler OnGroup;
    /// <summary>PRIVMSG to the channel, CTCP included.</summary>
    public ResultHandler OnResult;
    /// <summary>332.</summary>
    public DetailHandler OnDetail;
    /// <summary>WHISPER, and PRIVMSG to the own nick.</summary>
    public ExtraHandler OnExtra;
    /// <summary>322.</summary>
    public RowHandler OnRow;
    /// <summary>NOTICE from a member to the own nick.</summary>
    public LocationHandler OnLocation;
    /// <summary>818: a property value the server reports.</summary>
    public TagHandler OnTag;
    /// <summary>Welcome and info numerics (001-005, 251-266).</summary>
    public UserHandler OnUser;
    /// <summary>PROP.</summary>
    public PropertyHandler OnProperty;
    /// <summary>Numeric errors (403 ... 999).</summary>
    public StatusHandler OnStatus;
    /// <summary>803-805: access list replies.</summary>
    public NumberedTextHandler OnNumberedText;
    /// <summary>Any other numeric, with the raw line.</summary>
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

    public void Restart()
    {
        throw new NotImplementedException();
    }

    public void Disconnect()
    {
        throw new NotImplementedException();
    }

    public bool IsConnected()
    {
        throw new NotImplementedException();
    }

    public void SendLine(string line)
    {
        throw new NotImplementedException();
    }

    public void QueueLine(string line)
    {
        throw new NotImplementedException();
    }
}
