/*
 * Receives chat events through the handlers that BindViewEvents assigns to a CommandRouter, and
 * turns them into changes to the shared ChatSession in appState, the member list, the chat log,
 * the tab manager and the main window. The own account is held in appState.Account and is never
 * added to memberList, so many handlers first compare a name with Account.Nick and take a separate
 * path for it. Changes to listed members go through memberList.ApplyChange, with a partial
 * ChatMessage and an EntryChange kind, and window updates are run through Dispatcher.Invoke.
 * BindViewEvents copies mainWindow into the tab manager and wires the two send delegates; until it
 * runs, SendStatus and SendMessage send nothing.
 */
using AccountSelector;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal sealed partial class ItemViewController
{
    /// <summary>
    /// Set by BindViewEvents to the router's SendLine. SendStatus does nothing while it is null.
    /// </summary>
    private ItemViewController.StatusHandler statusHandler;
    /// <summary>
    /// Set by BindViewEvents to the router's QueueLine. It carries the replies built in
    /// HandleChannelMessage.
    /// </summary>
    private ItemViewController.MessageHandler messageHandler;
    public AccountSelector.MainWindow2 mainWindow;
    public AccountSelector.ItemListView memberList;
    public AccountSelector.ChatView chatLog;
    public System.Windows.Controls.Image imagePreview;
    public System.Windows.Controls.TextBox statusText;
    /// <summary>
    /// Shared session state read and written by the handlers: the own account, the mode strings in
    /// Tags, the IsLocked and IsHidden flags, and text fields such as Description and Topic.
    /// </summary>
    public ChatSession appState;
    public TabManager tabManager;
    /// <summary>
    /// Starts true so the first entry list clears the member list before filling it;
    /// HandleEndOfNames sets it again for the next list.
    /// </summary>
    private bool listResetPending;
    /// <summary>
    /// Holds a single space, used by HandleBoardNotice to split notice text into words.
    /// </summary>
    private char[] separators;
    /// <summary>
    /// lastNoticeTime, noticeCount and floodNoticeShown together make up the server notice flood
    /// state kept by IsFlooding and HandleServerNotice.
    /// </summary>
    private System.DateTime lastNoticeTime;
    private int noticeCount;
    private bool floodNoticeShown;
    public delegate void StatusHandler(string p0);
    public delegate void MessageHandler(string p0);
    public ItemViewController()
    {
        this.tabManager = new TabManager();
        this.listResetPending = true;
        this.separators = new char[]
        {
        ' '
        };
        // A start time far in the past makes the first IsFlooding call see a gap of more than 60
        // seconds, so counting starts from zero.
        this.lastNoticeTime = new System.DateTime(2000, 1, 1);
    }
    /// <summary>
    /// Recomputes the derived account fields in a set order. Level comes first from Flags, because
    /// GetItemStateText reads Level; then the picture, the display name and the name with its level
    /// suffix. The window update runs last and reads StatePicture and NameWithLevel.
    /// Dispatcher.Invoke blocks until it has run on the window thread.
    /// </summary>
    private void RefreshAccount()
    {
        this.appState.Account.Level = FlagHelper.GetItemFlagLevel(this.appState.Account);
        this.appState.Account.StatePicture = FlagHelper.GetItemStateText(this.appState.Account, this.appState);
        this.appState.Account.DisplayName = FlagHelper.ToDisplayName(this.appState.Account.Nick);
        this.appState.Account.NameWithLevel = FlagHelper.BuildItemName(this.appState.Account);
        this.mainWindow.Dispatcher.Invoke(new Action(this.ApplyAccountDisplay));
    }
    private void CloseEntry(ChatMessage entry, ItemActionKind kind)
    {
        // Removes whatever the tab manager holds under entry.Nick, whatever the kind.
        this.tabManager.RemoveEntry(entry.Nick, entry);
    }
    private void ShowPlainMessage(ChatMessage entry, string text)
    {
        this.chatLog.PostPlainMessage(entry, text);
    }
    private void RequestListRefresh()
    {
        // Invoke runs the refresh on the list's own dispatcher and waits for it to finish.
        this.memberList.Dispatcher.Invoke(new Action(this.RefreshList));
    }
    private void RequestListSort()
    {
        this.memberList.Dispatcher.Invoke(new Action(this.SortAndRefreshList));
    }
    private void RequestNoteUpdate()
    {
        this.mainWindow.Dispatcher.Invoke(new Action(this.ShowNote));
    }
    /// <summary>
    /// Builds the mode prefix from Tags[0], which must be non-null. An uppercase R wins over a
    /// lowercase r, and with neither letter the prefix stays empty. The state object carries the
    /// prefix and this controller to Apply, which runs on the window dispatcher.
    /// </summary>
    private void RequestTagsUpdate()
    {
        ItemViewController.RefreshState state = new ItemViewController.RefreshState();
        state.Owner = this;
        state.Prefix = string.Empty;
        if (this.appState.Tags[0].IndexOf('R') >= 0)
        {
            state.Prefix = StringResolver.LookupString(-2025545621);
        }
        else if (this.appState.Tags[0].IndexOf('r') >= 0)
        {
            state.Prefix = StringResolver.LookupString(-2025545648);
        }
        this.mainWindow.Dispatcher.Invoke(new Action(state.Apply));
    }
    /// <summary>
    /// Replaces the account object, then recomputes its derived fields and the context menu, since
    /// the new entry's level can differ from the old one.
    /// </summary>
    private void SetOwnAccount(ChatMessage entry)
    {
        this.appState.Account = entry;
        this.RefreshAccount();
        this.RequestMenuUpdate();
    }
    private void RequestCountUpdate()
    {
        this.mainWindow.Dispatcher.Invoke(new Action(this.ShowCount));
    }
    /// <summary>
    /// Maps the own level (Level) to a context menu: 1 half operator, 2 operator, 3 and 4 admin, 5
    /// owner, anything else the default menu.
    /// </summary>
    private void RequestMenuUpdate()
    {
        Action a = null;
        switch (this.appState.Account.Level)
        {
            case 1:
                a = new Action(this.ShowHalfOperatorMenu);
                break;
            case 2:
                a = new Action(this.ShowOperatorMenu);
                break;
            case 3:
            case 4:
                a = new Action(this.ShowAdminMenu);
                break;
            case 5:
                a = new Action(this.ShowOwnerMenu);
                break;
            default:
                a = new Action(this.ShowDefaultMenu);
                break;
        }
        if (a != null)
        {
            this.mainWindow.Dispatcher.Invoke(a);
        }
    }
    /// <summary>
    /// Applies one mode change to the listed member named in change. Returns that member's index,
    /// or -1 when the name is not listed or the change alters nothing, such as adding a flag that
    /// is already set.
    /// </summary>
    private int ApplyMemberFlag(FlagChange change)
    {
        // 'v' maps to -1, which marks voice; other letters map to a bit in Flags, and unknown letters
        // map to 0.
        int flag = FlagHelper.FlagFromLetter(change.FlagBit);
        int index;
        if ((index = this.memberList.IndexOfName(change.ItemName)) != -1)
        {
            // update is filled in only for the field that matches the EntryChange kind passed with
            // it.
            ChatMessage update = new ChatMessage();
            ChatMessage current = this.memberList.GetEntryAt(index);
            if (change.Operation == '+')
            {
                // Voice is a separate bool. If a member who already has voice gets +v, the Flags
                // test below fails because flag is -1, and the method returns -1.
                if (flag == -1 && !current.HasVoice)
                {
                    update.HasVoice = true;
                    this.memberList.ApplyChange(index, update, FlagHelper.EntryChange.Voice);
                    return index;
                }
                // A flag of 0 from an unknown letter passes the first test, since 0 & Flags equals 0,
                // but the flag != -1 test alone never stops it, so ApplyChange receives an
                // unchanged Flags.
                if ((flag & current.Flags) != flag && flag != -1)
                {
                    // Example: Flags 8 with +o gives 8 | 16 = 24.
                    update.Flags = current.Flags;
                    update.Flags |= flag;
                    this.memberList.ApplyChange(index, update, FlagHelper.EntryChange.Flags);
                    return index;
                }
            }
            else
            {
                if (flag == -1 && current.HasVoice)
                {
                    update.HasVoice = false;
                    this.memberList.ApplyChange(index, update, FlagHelper.EntryChange.Voice);
                    return index;
                }
                // A removal applies only when every bit of flag is set. A flag of 0 from an
                // unknown letter also passes, since 0 & Flags equals 0, so ApplyChange receives
                // Flags unchanged and the index is returned.
                if ((flag & current.Flags) == flag && flag != -1)
                {
                    update.Flags = current.Flags;
                    // Example: Flags 24 with o (16) removed gives 24 ^ 16 = 8.
                    update.Flags ^= flag;
                    this.memberList.ApplyChange(index, update, FlagHelper.EntryChange.Flags);
                    return index;
                }
            }
            return -1;
        }
        return -1;
    }
    /// <summary>
    /// Returns false and changes nothing when name is not listed. Only a kick passes the kicker's
    /// display name to the departure line; leave and quit pass null.
    /// </summary>
    private bool RemoveMember(string name, string kicker, string reason, ItemActionKind kind)
    {
        ChatMessage entry;
        // TakeEntry removes the entry from the list; the entry is then closed and a leave, quit
        // or kick line is posted.
        if ((entry = this.memberList.TakeEntry(name)) != null)
        {
            this.CloseEntry(entry, kind);
            this.RequestListRefresh();
            this.RequestCountUpdate();
            if (kind != ItemActionKind.Kick)
            {
                this.chatLog.PostDeparture(entry, null, reason, kind);
            }
            else
            {
                this.chatLog.PostDeparture(entry, FlagHelper.ToDisplayName(kicker), reason, kind);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Runs when the own account leaves, quits or is kicked. Every member is dropped from the list,
    /// and only a kick posts a line, which names the kicker. For leave and quit, kicker is null and
    /// is never read.
    /// </summary>
    private void ClearMembers(string kicker, string reason, ItemActionKind kind)
    {
        this.memberList.ClearEntries();
        this.RequestListRefresh();
        if (kind == ItemActionKind.Kick)
        {
            this.chatLog.PostOwnKick(FlagHelper.ToDisplayName(kicker), reason, kind);
        }
        this.RequestCountUpdate();
    }
    private void HandleListReply(string users)
    {
        this.mainWindow.ForwardListReply(users);
    }
    private void HandleNicknameReply(string source, string nickname)
    {
        // Stores the nickname and posts it with no entry and false. HandleProp, by contrast,
        // passes the member and true.
        this.appState.Nickname = nickname;
        this.chatLog.PostNicknameLine(null, nickname, false);
    }
    private void HandleNumeric(int code, string source, string text)
    {
        this.mainWindow.ForwardNotice(code, source, text);
    }
    /// <summary>
    /// Resolves name to the own account or a listed member and ignores unknown names. It then
    /// compares the upper-cased key with looked-up strings. Every key from a known name is
    /// forwarded to the main window, including keys that match none of the strings.
    /// </summary>
    private void HandleProp(string name, string source, string key, string value)
    {
        ChatMessage entry = null;
        // The own account is not kept in memberList, so it is checked by name first.
        if (name == this.appState.Account.Nick)
        {
            entry = this.appState.Account;
        }
        else
        {
            entry = this.memberList.FindByName(name);
        }
        if (entry != null)
        {
            // ToUpper uses the current culture, so a key matches only a looked-up string that is
            // already upper case.
            string text = key.ToUpper();
            if (text == StringResolver.LookupString(-2025545704))
            {
                this.appState.Nickname = value;
                this.chatLog.PostNicknameLine(entry, value, true);
            }
            else if (text == StringResolver.LookupString(-2025545708))
            {
                this.appState.Description = value;
                this.chatLog.PostChannelLine(entry, value, true);
            }
            else if (text == StringResolver.LookupString(-2025545501))
            {
                this.appState.Topic = value;
            }
            else if (text == StringResolver.LookupString(-2025545487))
            {
                this.appState.Url = value;
            }
            else if (text == StringResolver.LookupString(-2025545522))
            {
                this.appState.SetSearchKey(value);
            }
            else if (text == StringResolver.LookupString(-2025545505))
            {
                this.appState.SetSortKey(value);
            }
            else if (text == StringResolver.LookupString(-2025545556))
            {
                this.chatLog.PostAwayLine(entry, value);
            }
            this.mainWindow.ForwardStatusUpdate(source, key, value);
        }
    }
    private void HandleOtherCommand(string name, string source, string target, string text)
    {
        this.mainWindow.ForwardNotice(-1, source, text);
    }
    private void HandleServerInfo(string source, string target, string text)
    {
        this.chatLog.PostInfoLine(source, text);
    }
    /// <summary>
    /// Counts the notices that arrive within 60 seconds of the previous one. A longer gap resets
    /// the count and clears floodNoticeShown. Example: six notices one second apart give counts 0,
    /// 1, 2, 3, 4 and 5, so the sixth is the first one reported as flooding.
    /// </summary>
    private bool IsFlooding()
    {
        if ((System.DateTime.Now - this.lastNoticeTime).TotalSeconds > 60)
        {
            this.noticeCount = 0;
            this.floodNoticeShown = false;
        }
        else
        {
            this.noticeCount++;
        }
        // lastNoticeTime moves forward on every call, so a steady stream of notices less than a
        // minute apart never resets the count.
        this.lastNoticeTime = System.DateTime.Now;
        return this.noticeCount > 4;
    }
    private void HandleServerNotice(string source, string target, string text)
    {
        // ServerNoticesOff in the message style turns server notices off entirely.
        if (!AppRuntime.GetMessageStyle().ServerNoticesOff)
        {
            // While flooding, only the first notice is posted, with its flood flag set to true.
            // Later notices are dropped until a gap of more than 60 seconds clears
            // floodNoticeShown.
            if (this.IsFlooding())
            {
                if (!this.floodNoticeShown)
                {
                    this.chatLog.PostServerNotice(source, text, true);
                    this.floodNoticeShown = true;
                }
                return;
            }
            this.chatLog.PostServerNotice(source, text, false);
        }
    }
    private void HandleError(int code, string source, string argument, string target)
    {
        // Posts one formatted looked-up message for each listed code and ignores every other code.
        // For some codes, argument goes through AppRuntime.SanitizeText first; for others,
        // argument or target is inserted as received.
        switch (code)
        {
            case 403:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025545540), AppRuntime.SanitizeText(argument)));
                return;
            case 404:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025545365), target));
                return;
            case 431:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025545359), new object[0]));
                return;
            case 432:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025545457), new object[0]));
                return;
            case 433:
                // For this code, nothing is posted when argument contains the looked-up substring.
                if (argument.IndexOf(StringResolver.LookupString(-2025545301)) < 0)
                {
                    this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025545306), FlagHelper.ToDisplayName(argument)));
                }
                return;
            case 441:
            case 442:
            case 927:
                // These three codes share one message, which includes the code itself as text.
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025543966), code.ToString(), AppRuntime.SanitizeText(argument), target));
                return;
            case 461:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025543976), argument, target));
                return;
            case 471:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025544007), AppRuntime.SanitizeText(argument)));
                return;
            case 473:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025543833), AppRuntime.SanitizeText(argument)));
                return;
            case 474:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025543908), AppRuntime.SanitizeText(argument)));
                return;
            case 475:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025544655), AppRuntime.SanitizeText(argument)));
                return;
            case 999:
                this.chatLog.PostCommand(string.Format(StringResolver.LookupString(-2025544490), target));
                return;
        }
    }
    /// <summary>
    /// Members with IsIgnored set only open an entry when their level is at least 5.
    /// </summary>
    private void HandleWhisper(string name, string source, string target, string text)
    {
        ChatMessage entry = this.memberList.FindByName(name);
        if (entry != null)
        {
            if (!entry.IsIgnored || entry.Level >= 5)
            {
                this.tabManager.OpenEntry(entry, source, target, text);
            }
        }
    }
    private void HandleCtcpRequest(string name, string source, string target, string text)
    {
        this.HandleChannelMessage(name, source, text);
    }
    private void HandleChannelMessage(string name, string target, string text)
    {
        ChatMessage entry = this.memberList.FindByName(name);
        if (entry != null)
        {
            // Members with IsIgnored set are ignored below level 4.
            if (!entry.IsIgnored || entry.Level >= 4)
            {
                if (text.IndexOf('\u0001') == 0)
                {
                    int num;
                    if ((num = text.IndexOf(' ', 1)) > 0)
                    {
                        string command = text.Substring(1, num - 1).ToUpper();
                        if (command == StringResolver.LookupString(-2025544528))
                        {
                            this.chatLog.PostCtcpLine(entry, text.Substring(num, text.Length - (num + 1)));
                            return;
                        }
                        if (command == StringResolver.LookupString(-2025544561))
                        {
                            // Replies are queued through SendMessage rather than sent through
                            // SendStatus. A command with arguments that matches neither string is
                            // dropped.
                            this.SendMessage(string.Format(StringResolver.LookupString(-2025544547), target, entry.Nick, AppRuntime.DefaultProfileName));
                        }
                        return;
                    }
                    else if ((num = text.IndexOf('\u0001', 1)) > 0)
                    {
                        string command2 = text.Substring(1, num - 1).ToUpper();
                        if (command2 == StringResolver.LookupString(-2025544322))
                        {
                            this.SendMessage(string.Format(StringResolver.LookupString(-2025544373), target, entry.Nick, AppRuntime.GetCurrentTimestamp()));
                            return;
                        }
                    }
                }
                else
                {
                    this.ShowPlainMessage(entry, text);
                }
            }
        }
    }
    /// <summary>
    /// The reply text is stored as Description, not Topic, and is posted with no entry.
    /// </summary>
    private void HandleTopicReply(string source, string target, string description)
    {
        this.appState.Description = description;
        this.chatLog.PostChannelLine(null, description, false);
    }
    /// <summary>
    /// Topic changes from unlisted members are dropped, and so are those from ignored members below
    /// level 4.
    /// </summary>
    private void HandleTopic(string name, string target, string topic)
    {
        ChatMessage entry = this.memberList.FindByName(name);
        if (entry != null)
        {
            if (!entry.IsIgnored || entry.Level >= 4)
            {
                this.chatLog.PostTopicChange(entry, topic);
            }
        }
    }
    private void HandleChannelNotice(string name, string target, string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        ChatMessage entry = this.memberList.FindByName(name);
        if (entry != null && (!entry.IsIgnored || entry.Level >= 4))
        {
            if (text[0] != '\u0002')
            {
                this.chatLog.PostChannelNotice(entry, text);
                return;
            }
            int start;
            if ((start = (text.IndexOf('\u0002', 1) + 1)) > 1)
            {
                this.chatLog.PostChannelNotice(entry, text.Substring(start));
                return;
            }
        }
    }
    private void HandlePrivateNotice(string name, string text)
    {
        // Unlike the other handlers, this one posts without checking that name is listed, so entry
        // can be null.
        ChatMessage entry = this.memberList.FindByName(name);
        this.chatLog.PostPrivateNotice(entry, text);
    }
    private void HandleAction(string name, string target, string text)
    {
        // Emote lines are shown for any listed member, with no check of IsIgnored.
        ChatMessage entry = this.memberList.FindByName(name);
        if (entry != null)
        {
            this.chatLog.PostEmoteLine(entry, text);
        }
    }
    private void HandleMotd(string text)
    {
        this.chatLog.PostMotdLine(text);
    }
    /// <summary>
    /// A listed member is renamed through ApplyChange and its tabs are moved to the new name. For
    /// the own account, Nick is set directly and the derived fields are recomputed. Names that are
    /// neither the account nor listed are ignored.
    /// </summary>
    private void HandleNick(string name, string newName)
    {
        if (name != this.appState.Account.Nick)
        {
            int num = this.memberList.IndexOfName(name);
            if (num > -1)
            {
                // The old entry is read before ApplyChange so the tabs and the nick change line
                // receive the previous state.
                ChatMessage previous = this.memberList.GetEntryAt(num);
                ChatMessage update = new ChatMessage();
                update.Nick = newName;
                this.memberList.ApplyChange(num, update, FlagHelper.EntryChange.Name);
                this.RequestListRefresh();
                this.tabManager.RefreshEntry(name, newName, previous);
                this.chatLog.PostNickChange(name, previous);
            }
        }
        else
        {
            this.appState.Account.Nick = newName;
            this.RefreshAccount();
            this.chatLog.PostNickChange(name, this.appState.Account);
        }
    }
    private void HandleStatusEvent(string name, string status)
    {
        ChatMessage entry = this.memberList.FindByName(name);
        string text = status.ToUpper();
        // A match with the first string calls MarkEntryPending. A match with the second string
        // skips the inner tests and falls through to CompleteEntry at the end. Three more strings
        // pause, stop or resume the entry, and any other status returns without a call. entry is
        // null when name is not listed.
        if (!(text == StringResolver.LookupString(-2025544405)))
        {
            if (!(text == StringResolver.LookupString(-2025544397)))
            {
                if (text == StringResolver.LookupString(-2025544441))
                {
                    this.tabManager.PauseEntry(name, entry);
                    return;
                }
                if (text == StringResolver.LookupString(-2025544213))
                {
                    this.tabManager.StopEntry(name, entry);
                    return;
                }
                if (!(text == StringResolver.LookupString(-2025544194)))
                {
                    return;
                }
                this.tabManager.ResumeEntry(name, entry);
                return;
            }
        }
        else
        {
            this.tabManager.MarkEntryPending(name, entry);
            return;
        }
        this.tabManager.CompleteEntry(name, entry);
    }
    private void HandleData(string name, string source, string target, string kind, string value)
    {
        // Only one looked-up data kind is handled; its value is passed on as the status text.
        if (kind == StringResolver.LookupString(-2025544241))
        {
            this.HandleStatusEvent(name, value);
        }
    }
    private void HandleBoardNotice(string source, string target, string text)
    {
        // Only notices sent to one looked-up target are handled. The second space-separated word
        // names the page, which is opened under the profile base URL.
        if (target == StringResolver.LookupString(-2025544227))
        {
            string[] words = text.Split(this.separators, StringSplitOptions.RemoveEmptyEntries);
            string baseUrl = AppRuntime.GetNetworkState().ProfileBaseUrl;
            // This check comes before the word count test, so a blank base URL is reported even
            // when the text names no page.
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                this.mainWindow.PostStatusMessage(StringResolver.LookupString(-2025544233));
                return;
            }
            if (baseUrl[baseUrl.Length - 1] != '/')
            {
                // When the base URL does not end in '/', a looked-up string is appended before the
                // page path.
                baseUrl += StringResolver.LookupString(-2025543070);
            }
            // A text of fewer than two words names no page.
            if (words.Length < 2)
            {
                return;
            }
            AppRuntime.OpenUrl(baseUrl + StringResolver.LookupString(-2025543046) + words[1]);
        }
    }
    private void HandleAwayReply(string name, string message)
    {
        if (name != this.appState.Account.Nick)
        {
            ChatMessage entry = this.memberList.FindByName(name);
            if (entry != null)
            {
                // AwayMessage is stored for every listed member, including ignored members whose
                // posted line is blanked.
                entry.AwayMessage = message;
                // The away message is blanked for members with IsIgnored set and level at most 4.
                if (!entry.IsIgnored || entry.Level > 4)
                {
                    this.chatLog.PostAwayMessage(entry, message, false);
                    return;
                }
                this.chatLog.PostAwayMessage(entry, string.Empty, false);
                return;
            }
        }
        else
        {
            this.appState.Account.AwayMessage = message;
            this.chatLog.PostAwayMessage(this.appState.Account, message, false);
        }
    }
    /// <summary>
    /// A member coming back: clears the away flag if it is set and, when ShowAwayAndUserStatusChanges is on, posts a line
    /// about it.
    /// </summary>
    private void HandleBack(string name, string text)
    {
        if (name != this.appState.Account.Nick)
        {
            int num = this.memberList.IndexOfName(name);
            if (num > -1)
            {
                ChatMessage current = this.memberList.GetEntryAt(num);
                ChatMessage update = new ChatMessage();
                // ApplyChange and the list refresh run only when the away flag actually changes.
                // The line is still posted for a member who was not away.
                if (current.IsAway)
                {
                    update.IsAway = false;
                    this.memberList.ApplyChange(num, update, FlagHelper.EntryChange.Away);
                    this.RequestListRefresh();
                }
                if (AppRuntime.GetMessageStyle().ShowAwayAndUserStatusChanges)
                {
                    this.chatLog.PostBack(current, text);
                }
            }
        }
        else
        {
            this.appState.Account.IsAway = false;
            this.RefreshAccount();
            this.chatLog.PostBack(this.appState.Account, text);
        }
    }
    /// <summary>
    /// Follows the same steps as HandleBack for the reply form of the event.
    /// </summary>
    private void HandleUnawayReply(string name, string target, string text)
    {
        if (name != this.appState.Account.Nick)
        {
            int num = this.memberList.IndexOfName(name);
            if (num > -1)
            {
                ChatMessage current = this.memberList.GetEntryAt(num);
                ChatMessage update = new ChatMessage();
                if (current.IsAway)
                {
                    update.IsAway = false;
                    this.memberList.ApplyChange(num, update, FlagHelper.EntryChange.Away);
                    this.RequestListRefresh();
                }
                if (AppRuntime.GetMessageStyle().ShowAwayAndUserStatusChanges)
                {
                    this.chatLog.PostBack(current, text);
                }
            }
        }
        else
        {
            this.appState.Account.IsAway = false;
            this.RefreshAccount();
            this.chatLog.PostBack(this.appState.Account, text);
        }
    }
    /// <summary>
    /// Marks a member away. The line is posted only when ShowAwayAndUserStatusChanges is on, and
    /// for an ignored member at level 4 or below it carries an empty message. For the own account,
    /// the line is always posted and the derived fields are recomputed, because IsAway changes both
    /// the picture and the text color.
    /// </summary>
    private void HandleAway(string name, string message)
    {
        if (name != this.appState.Account.Nick)
        {
            int num = this.memberList.IndexOfName(name);
            if (num > -1)
            {
                ChatMessage current = this.memberList.GetEntryAt(num);
                ChatMessage update = new ChatMessage();
                // AwayMessage is written straight onto the listed entry; only the away flag goes through
                // ApplyChange.
                current.AwayMessage = message;
                if (!current.IsAway)
                {
                    update.IsAway = true;
                    this.memberList.ApplyChange(num, update, FlagHelper.EntryChange.Away);
                    this.RequestListRefresh();
                }
                if (AppRuntime.GetMessageStyle().ShowAwayAndUserStatusChanges)
                {
                    if (!current.IsIgnored || current.Level > 4)
                    {
                        this.chatLog.PostAwayMessage(current, message, true);
                        return;
                    }
                    this.chatLog.PostAwayMessage(current, string.Empty, true);
                    return;
                }
            }
        }
        else
        {
            this.appState.Account.IsAway = true;
            this.appState.Account.AwayMessage = message;
            this.RefreshAccount();
            this.chatLog.PostAwayMessage(this.appState.Account, message, true);
        }
    }
    /// <summary>
    /// Follows the same steps as HandleAway for the reply form of the event.
    /// </summary>
    private void HandleNowAwayReply(string name, string target, string message)
    {
        if (name != this.appState.Account.Nick)
        {
            int num = this.memberList.IndexOfName(name);
            if (num > -1)
            {
                ChatMessage current = this.memberList.GetEntryAt(num);
                ChatMessage update = new ChatMessage();
                current.AwayMessage = message;
                if (!current.IsAway)
                {
                    update.IsAway = true;
                    this.memberList.ApplyChange(num, update, FlagHelper.EntryChange.Away);
                    this.RequestListRefresh();
                }
                if (AppRuntime.GetMessageStyle().ShowAwayAndUserStatusChanges)
                {
                    if (!current.IsIgnored || current.Level > 4)
                    {
                        this.chatLog.PostAwayMessage(current, message, true);
                        return;
                    }
                    this.chatLog.PostAwayMessage(current, string.Empty, true);
                    return;
                }
            }
        }
        else
        {
            this.appState.Account.IsAway = true;
            this.appState.Account.AwayMessage = message;
            this.RefreshAccount();
            this.chatLog.PostAwayMessage(this.appState.Account, message, true);
        }
    }
    /// <summary>
    /// Applies each change in list order. Other members go through ApplyMemberFlag, and each change
    /// that takes effect posts its own line. Changes to the own account are applied directly to
    /// appState.Account and gathered into one combined line. The account refresh, the menu update
    /// and the list sort each run once after the loop.
    /// </summary>
    private void HandleMemberModes(string source, List<FlagChange> changes, string raw)
    {
        int bit = 0;
        bool ownChanged = false;
        bool membersChanged = false;
        // Collects the sign and letter pairs that took effect on the own account, for example
        // "+o-v".
        StringBuilder ownModes = new StringBuilder(16);
        for (int i = 0; i < changes.Count; i++)
        {
            if (changes[i].ItemName != this.appState.Account.Nick)
            {
                if (this.ApplyMemberFlag(changes[i]) >= 0)
                {
                    membersChanged = true;
                    this.chatLog.PostMemberModes(source, string.Format(StringResolver.LookupString(-2025543102), changes[i].Operation, changes[i].FlagBit, FlagHelper.ToDisplayName(changes[i].ItemName)), false);
                }
            }
            else
            {
                bit = FlagHelper.FlagFromLetter(changes[i].FlagBit);
                // Mirrors ApplyMemberFlag, but recomputes Level right after each Flags change. For
                // example, +o followed by +q on the own account gives Flags 48 and Level 3.
                if (changes[i].Operation == '+')
                {
                    if (bit == -1 && !this.appState.Account.HasVoice)
                    {
                        this.appState.Account.HasVoice = true;
                        ownChanged = true;
                        ownModes.Append(changes[i].Operation);
                        ownModes.Append(changes[i].FlagBit);
                    }
                    else if ((bit & this.appState.Account.Flags) != bit && bit != -1)
                    {
                        this.appState.Account.Flags |= bit;
                        this.appState.Account.Level = FlagHelper.GetItemFlagLevel(this.appState.Account);
                        ownChanged = true;
                        ownModes.Append(changes[i].Operation);
                        ownModes.Append(changes[i].FlagBit);
                    }
                }
                else if (bit == -1 && this.appState.Account.HasVoice)
                {
                    this.appState.Account.HasVoice = false;
                    ownChanged = true;
                    ownModes.Append(changes[i].Operation);
                    ownModes.Append(changes[i].FlagBit);
                }
                else if ((bit & this.appState.Account.Flags) == bit && bit != -1)
                {
                    this.appState.Account.Flags ^= bit;
                    this.appState.Account.Level = FlagHelper.GetItemFlagLevel(this.appState.Account);
                    ownChanged = true;
                    ownModes.Append(changes[i].Operation);
                    ownModes.Append(changes[i].FlagBit);
                }
            }
        }
        if (ownChanged)
        {
            this.RefreshAccount();
            this.RequestMenuUpdate();
            this.chatLog.PostMemberModes(source, StringResolver.LookupString(-2025543083) + ownModes.ToString(), true);
        }
        if (membersChanged)
        {
            this.RequestListSort();
        }
    }
    /// <summary>
    /// Walks the mode string once while tracking the sign. Added letters not already in Tags[0] are
    /// collected in text; removed letters found in Tags[0] have their positions collected in list.
    /// Tags[0] is then rebuilt without those positions and with text appended. The letters m and x
    /// also set or clear IsLocked and IsHidden.
    /// </summary>
    private void HandleChannelModes(string source, string modes, string raw)
    {
        int num;
        char c;
        // flag is the current sign and starts as add. flag2 records any change to IsLocked or
        // IsHidden. flag3 marks an added letter that is already present in Tags[0].
        bool flag = true;
        bool flag2 = false;
        bool flag3 = false;
        List<int> list = new List<int>();
        string text = string.Empty;
        string text2 = string.Empty;
        int i = 0;
        num = 0;
        i = 0;
        while (i < modes.Length)
        {
            if (modes[i] == '-')
            {
                flag = false;
            }
            else if (modes[i] == '+')
            {
                flag = true;
            }
            else if (flag)
            {
                num = 0;
                while (num < this.appState.Tags[0].Length)
                {
                    if (this.appState.Tags[0][num] == modes[i])
                    {
                        flag3 = true;
                        break;
                    }
                    num++;
                }
                if (!flag3)
                {
                    text += modes[i];
                    c = modes[i];
                    char c2 = c;
                    if (c2 != 'm')
                    {
                        if (c2 == 'x')
                        {
                            // Sets IsHidden and flag2 together; the m branch does the same with
                            // IsLocked.
                            flag2 = (this.appState.IsHidden = true);
                        }
                    }
                    else
                    {
                        flag2 = (this.appState.IsLocked = true);
                    }
                }
                // Cleared so the next added letter is checked afresh.
                flag3 = false;
            }
            else
            {
                num = 0;
                while (num < this.appState.Tags[0].Length)
                {
                    if (this.appState.Tags[0][num] == modes[i])
                    {
                        // Stores the position of the first match; the positions are sorted
                        // before the rebuild below.
                        list.Add(num);
                        c = modes[i];
                        char c2 = c;
                        if (c2 != 'm')
                        {
                            if (c2 == 'x')
                            {
                                this.appState.IsHidden = false;
                                flag2 = true;
                            }
                        }
                        else
                        {
                            this.appState.IsLocked = false;
                            flag2 = true;
                        }
                        break;
                    }
                    num++;
                }
            }
            i++;
        }
        if (list.Count > 0)
        {
            list.Sort();
            i = 0;
            num = 0;
            // Copies Tags[0] while skipping the sorted positions. Tags[0] "abcm" with -b-m+x gives
            // list 1, 3 and text2 "ac", and the result is "acx". A removed letter given twice adds
            // its position twice; the extra copy never matches a later num, so the rest is still
            // copied.
            while (i < list.Count && num < this.appState.Tags[0].Length)
            {
                if (list[i] != num)
                {
                    text2 += this.appState.Tags[0][num];
                    num++;
                }
                else
                {
                    i++;
                    num++;
                }
            }
            if (num < this.appState.Tags[0].Length)
            {
                text2 += this.appState.Tags[0].Substring(num);
            }
            this.appState.Tags[0] = text2 + text;
        }
        else
        {
            this.appState.Tags[0] = this.appState.Tags[0] + text;
        }
        // The mode line is posted and the raw line marked only when a letter was actually added or
        // removed.
        if (list.Count > 0 || text.Length > 0)
        {
            this.RequestTagsUpdate();
            this.chatLog.PostChannelModes(source, modes);
            this.mainWindow.MarkModeChangeInLog(raw);
        }
        // GetItemStateText reads IsLocked and IsHidden, so after either changes the account and
        // all listed entries are refreshed.
        if (flag2)
        {
            this.RefreshAccount();
            this.memberList.RefreshAll();
            this.RequestListRefresh();
        }
    }
    /// <summary>
    /// Handles only the k and l letters and skips all others. A + change stores a looked-up label
    /// in Tags[1] or Tags[2] and a prefixed parameter in Tags[3] or Tags[4]; a removal empties both
    /// slots. The letters and parameters are posted as one string after the loop.
    /// </summary>
    private void HandleKeyAndLimitModes(string source, List<FlagChange> changes, string raw)
    {
        bool changed = false;
        string letters = string.Empty;
        string parameters = string.Empty;
        for (int i = 0; i < changes.Count; i++)
        {
            char flagBit = changes[i].FlagBit;
            if (flagBit != 'k')
            {
                if (flagBit == 'l')
                {
                    if (changes[i].Operation == '+')
                    {
                        this.appState.Tags[1] = StringResolver.LookupString(-2025543113);
                        // Here ItemName holds the mode parameter, not a member name.
                        this.appState.Tags[3] = StringResolver.LookupString(-2025543153) + changes[i].ItemName;
                        letters += StringResolver.LookupString(-2025543161);
                        parameters += this.appState.Tags[3];
                    }
                    else
                    {
                        this.appState.Tags[1] = string.Empty;
                        this.appState.Tags[3] = string.Empty;
                        letters += StringResolver.LookupString(-2025543138);
                        // Tags[3] was just emptied, so a removal adds nothing to parameters.
                        parameters += this.appState.Tags[3];
                    }
                    changed = true;
                }
            }
            else
            {
                if (changes[i].Operation == '+')
                {
                    this.appState.Tags[2] = StringResolver.LookupString(-2025542935);
                    this.appState.Tags[4] = StringResolver.LookupString(-2025543153) + changes[i].ItemName;
                    letters += StringResolver.LookupString(-2025542943);
                    parameters += this.appState.Tags[4];
                }
                else
                {
                    this.appState.Tags[2] = string.Empty;
                    this.appState.Tags[4] = string.Empty;
                    letters += StringResolver.LookupString(-2025542920);
                    parameters += this.appState.Tags[4];
                }
                changed = true;
            }
        }
        if (changed)
        {
            this.chatLog.PostChannelModes(source, letters + parameters);
            this.RequestTagsUpdate();
            this.mainWindow.MarkModeChangeInLog(raw);
        }
    }
    private void HandleKick(string kicker, string source, string target, string reason)
    {
        // A kick of the own account clears the whole list instead of removing one member.
        // HandlePart and HandleQuit split the same way.
        if (target != this.appState.Account.Nick)
        {
            this.RemoveMember(target, kicker, reason, ItemActionKind.Kick);
            return;
        }
        this.ClearMembers(kicker, reason, ItemActionKind.Kick);
    }
    private void HandlePart(string name, string target)
    {
        if (name != this.appState.Account.Nick)
        {
            this.RemoveMember(name, string.Empty, string.Empty, ItemActionKind.Leave);
            return;
        }
        this.ClearMembers(null, null, ItemActionKind.Leave);
    }
    private void HandleQuit(string name)
    {
        if (name != this.appState.Account.Nick)
        {
            this.RemoveMember(name, string.Empty, string.Empty, ItemActionKind.Quit);
            return;
        }
        this.ClearMembers(null, null, ItemActionKind.Quit);
    }
    private void HandleChannelModeReply(string source, string modes, string lineLevel, string publicLevel)
    {
        // Replaces Tags[0] with the full mode string. The l and k slots are set only for non-empty
        // values; otherwise they keep their earlier contents.
        this.appState.Tags[0] = modes;
        if (!string.IsNullOrEmpty(lineLevel))
        {
            this.appState.Tags[1] = StringResolver.LookupString(-2025543113);
            this.appState.Tags[3] = StringResolver.LookupString(-2025543153) + lineLevel;
        }
        if (!string.IsNullOrEmpty(publicLevel))
        {
            this.appState.Tags[2] = StringResolver.LookupString(-2025542935);
            this.appState.Tags[4] = StringResolver.LookupString(-2025543153) + publicLevel;
        }
        if (this.appState.Tags[0].IndexOf(StringResolver.LookupString(-2025542925)) >= 0)
        {
            this.appState.IsLocked = true;
        }
        else
        {
            this.appState.IsLocked = false;
        }
        if (this.appState.Tags[0].IndexOf(StringResolver.LookupString(-2025542965)) >= 0)
        {
            this.appState.IsHidden = true;
        }
        else
        {
            this.appState.IsHidden = false;
        }
        this.RequestNoteUpdate();
        this.RequestTagsUpdate();
        if (this.appState.IsLocked || this.appState.IsHidden)
        {
            this.RequestListRefresh();
        }
        // Runs last, so the account picture reflects the new IsLocked and IsHidden values.
        this.RefreshAccount();
    }
    private void HandleTimestamp(string source, string target, string value)
    {
        int qty = -1;
        // The value is stored only when TryParseFailed returns false. The out parameter always
        // overwrites the initial -1.
        if (!AppRuntime.TryParseFailed(value, out qty))
        {
            this.appState.SetTimestamp(qty);
        }
    }
    private void HandleEndOfNames()
    {
        this.listResetPending = true;
        // ForceRefresh stays true from the first batch of a list until this end marker arrives.
        this.memberList.ForceRefresh = false;
    }
    /// <summary>
    /// Entries can arrive in several batches, and only the first batch after an end marker clears
    /// the list. The entry whose nick equals Account.Nick replaces appState.Account instead of
    /// being listed.
    /// </summary>
    private void HandleNames(ArrayList entries)
    {
        ChatMessage entry = null;
        if (this.listResetPending)
        {
            this.listResetPending = false;
            this.memberList.ForceRefresh = true;
            this.memberList.ClearEntries();
            this.RequestListRefresh();
        }
        for (int i = 0; i < entries.Count; i++)
        {
            entry = (ChatMessage)entries[i];
            if (entry.Nick.CompareTo(this.appState.Account.Nick) == 0)
            {
                this.SetOwnAccount(entry);
            }
            else
            {
                this.memberList.AddEntry(entry);
            }
        }
        this.RequestListRefresh();
        this.RequestCountUpdate();
    }
    /// <summary>
    /// Account and Label are set before RefreshAccount and the status line, both of which read
    /// them.
    /// </summary>
    private void CompleteLogin(ChatMessage account, string label)
    {
        this.appState.Account = account;
        this.appState.Label = label;
        this.appState.IsOnline = true;
        this.appState.SetNote(AppRuntime.SanitizeText(label));
        this.RefreshAccount();
        this.RequestNoteUpdate();
        this.chatLog.PostOwnJoin();
        this.mainWindow.QueueStateUpdate(ConnectionState2.Connected);
        // Sent through SendStatus, so nothing goes out before BindViewEvents has set the handler.
        this.SendStatus(StringResolver.LookupString(-2025542973) + this.appState.Label);
    }
    private void HandleJoin(ChatMessage entry, string label)
    {
        // A join under the own nick completes the login. Any other join adds a member and posts a
        // join line. The count is updated in both cases.
        if (entry.Nick.CompareTo(this.appState.Account.Nick) != 0)
        {
            this.memberList.AddEntry(entry);
            this.RequestListRefresh();
            this.chatLog.PostJoin(entry);
        }
        else
        {
            this.CompleteLogin(entry, label);
        }
        this.RequestCountUpdate();
    }
    private void HandleAccessReply(int code, string text)
    {
        this.mainWindow.ForwardAccessLine(code, text);
    }
    private void HandleInviteEvent(string channel, ChatMessage inviter, string text)
    {
        // Invites are dropped when InvitesOff is set, and the sound plays only for invites that
        // are shown.
        if (!AppRuntime.GetMessageStyle().InvitesOff)
        {
            this.mainWindow.AppendMessageFrom(channel, inviter, text);
            if (AppRuntime.GetMessageStyle().PlaySoundOnInvite)
            {
                AppRuntime.PlayAlertSound();
            }
        }
    }
    private void SendStatus(string line)
    {
        if (this.statusHandler != null)
        {
            this.statusHandler(line);
        }
    }
    private void SendMessage(string line)
    {
        if (this.messageHandler != null)
        {
            this.messageHandler(line);
        }
    }
    /// <summary>
    /// Call this after mainWindow and the views are set. Each router callback is assigned with =,
    /// which replaces any handler set before. SendStatus is bound to the router's SendLine and
    /// SendMessage to its QueueLine.
    /// </summary>
    public void BindViewEvents(CommandRouter router)
    {
        this.tabManager.Host = this.mainWindow;
        router.OnJoin = this.HandleJoin;
        router.OnNames = this.HandleNames;
        router.OnEndOfNames = this.HandleEndOfNames;
        router.OnChannelModeReply = this.HandleChannelModeReply;
        router.OnQuit = this.HandleQuit;
        router.OnPart = this.HandlePart;
        router.OnKick = this.HandleKick;
        router.OnKeyAndLimitModes = this.HandleKeyAndLimitModes;
        router.OnChannelModes = this.HandleChannelModes;
        router.OnMemberModes = this.HandleMemberModes;
        router.OnBack = this.HandleBack;
        router.OnUnawayReply = this.HandleUnawayReply;
        router.OnAction = this.HandleAction;
        router.OnNowAwayReply = this.HandleNowAwayReply;
        router.OnTopic = this.HandleTopic;
        router.OnBoardNotice = this.HandleBoardNotice;
        router.OnData = this.HandleData;
        router.OnNick = this.HandleNick;
        router.OnOtherCommand = this.HandleOtherCommand;
        router.OnAway = this.HandleAway;
        router.OnServerNotice = this.HandleServerNotice;
        router.OnChannelNotice = this.HandleChannelNotice;
        router.OnAwayReply = this.HandleAwayReply;
        router.OnCtcpRequest = this.HandleCtcpRequest;
        router.OnChannelMessage = this.HandleChannelMessage;
        router.OnTopicReply = this.HandleTopicReply;
        router.OnWhisper = this.HandleWhisper;
        router.OnListReply = this.HandleListReply;
        router.OnPrivateNotice = this.HandlePrivateNotice;
        router.OnNicknameReply = this.HandleNicknameReply;
        router.OnServerInfo = this.HandleServerInfo;
        router.OnProp = this.HandleProp;
        router.OnError = this.HandleError;
        router.OnAccessReply = this.HandleAccessReply;
        router.OnNumeric = this.HandleNumeric;
        router.OnCreationTime = this.HandleTimestamp;
        router.OnMotd = this.HandleMotd;
        router.OnInvite = this.HandleInviteEvent;
        this.statusHandler = new ItemViewController.StatusHandler(router.SendLine);
        this.messageHandler = new ItemViewController.MessageHandler(router.QueueLine);
    }
    private void ApplyAccountDisplay()
    {
        // Runs on the window thread. StatePicture must be an absolute URI string, since the Uri
        // constructor throws on a relative one.
        this.imagePreview.Source = new BitmapImage(new Uri(this.appState.Account.StatePicture));
        this.statusText.Text = this.appState.Account.NameWithLevel;
        if (this.appState.Account.IsAway)
        {
            this.statusText.Foreground = Brushes.DimGray;
            return;
        }
        this.statusText.Foreground = Brushes.Black;
    }
    private void RefreshList()
    {
        this.memberList.RequestRefresh();
    }
    private void SortAndRefreshList()
    {
        // Sorts before refreshing; called after member mode changes.
        this.memberList.SortEntries();
        this.memberList.RequestRefresh();
    }
    private void ShowNote()
    {
        this.mainWindow.serverLabel.Content = this.appState.GetNote();
    }
    private void ShowCount()
    {
        // The +1 counts the own account, which is not kept in memberList.
        this.mainWindow.channelLabel.Content = (this.memberList.GetCount() + 1) + StringResolver.LookupString(-2025542945);
    }
    private void ShowHalfOperatorMenu()
    {
        this.mainWindow.ApplyContextMenu(ItemListView.MenuLevel.HalfOperator);
    }
    private void ShowOperatorMenu()
    {
        this.mainWindow.ApplyContextMenu(ItemListView.MenuLevel.Operator);
    }
    private void ShowAdminMenu()
    {
        this.mainWindow.ApplyContextMenu(ItemListView.MenuLevel.Admin);
    }
    private void ShowOwnerMenu()
    {
        this.mainWindow.ApplyContextMenu(ItemListView.MenuLevel.Owner);
    }
    private void ShowDefaultMenu()
    {
        this.mainWindow.ApplyContextMenu(ItemListView.MenuLevel.Default);
    }
    private sealed partial class RefreshState
    {
        public string Prefix;
        public ItemViewController Owner;
    }
}
