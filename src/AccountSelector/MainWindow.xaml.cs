namespace AccountSelector
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;


    /// <summary>
    /// Application Main Window
    /// </summary>
    public sealed partial class MainWindow2 : Window
    {
        public EventHandler ToggleRequested;
        public ChatSession appState = new ChatSession();
        private CommandRouter commandRouter;
        private ItemViewController itemViewController;
        private InputHistory inputHistory;
        private NotificationWindow notificationWindow;
        private SettingsWindow settingsWindow;
        private ServerAccountWindow serverAccountWindow;
        private DiagnosticsWindow diagnosticsWindow;
        private ListWindow listWindow;
        private RuleEditorWindow ruleEditorWindow;
        private UserListWindow userListWindow;
        private LogWindow logWindow;
        private ServerListWindow serverListWindow;
        private bool reconnectPending;
        private Version latestVersion;
        private bool updateAvailable;
        private DispatcherTimer checkTimer;
        private IntPtr windowHandle = IntPtr.Zero;
        private string pendingChannel = string.Empty;
        private string updateUrl = string.Empty;
        private DateTime startTime = DateTime.Now;
        private System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
        public MainWindow2()
        {
            this.InitializeComponent();
            AppRuntime.SetLifecycle(this);
            AppRuntime.LoadConfiguration();

            //
            this.Title = string.Format(StringResolver.LookupString(-2025542385), System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());

            //
            this.notificationWindow = new NotificationWindow();
            this.notificationWindow.entryLog = this;
            this.inputHistory = new InputHistory();

            //
            this.chatView.Reporter = this.chatLog;
            this.chatView.Selection = this.appState;
            this.chatView.Details = this;
            this.chatView.PinButton = this.pauseButton;
            this.chatView.PromoteButton = this.serverButton;
            this.chatView.MoveButton = this.sendButton;
            this.chatView.RenameButton = this.updateButton;
            this.chatView.DeleteButton = this.connectButton;
            this.chatView.SelectionChanged = new System.EventHandler(this.OnSelectionChanged);
            this.chatView.OpenRequested = new System.EventHandler(this.OnOpenRequested);
            this.chatView.StatusSink = new LengthCallback(this.SendRawCommand);
            this.ToggleRequested = this.chatView.CreateTickHandler();

            //
            this.chatLog.session = this.appState;
            this.chatLog.statusSink = this;
            this.ApplyFontSize();

            //
            this.commandRouter = new CommandRouter();
            this.commandRouter.Notifier = new ItemHandler(this.QueueEntryUpdate);
            this.commandRouter.Connection = this.appState;
            this.commandRouter.Output = new MessageCallback(this.chatLog.PostCommand);

            //
            this.appState.Account = new ChatMessage();
            this.appState.Account.Nick = StringResolver.LookupString(-2025542165);
            this.appState.Account.AwayMessage = AppRuntime.DefaultAwayMessage;
            this.appState.Label = AppRuntime.CurrentChannelName;

            //
            this.itemViewController = new ItemViewController();
            this.itemViewController.mainWindow = this;
            this.itemViewController.appState = this.appState;
            this.itemViewController.memberList = this.chatView;
            this.itemViewController.chatLog = this.chatLog;
            this.itemViewController.imagePreview = this.inputIcon;
            this.itemViewController.statusText = this.inputBox;
            this.itemViewController.BindViewEvents(this.commandRouter);
            this.ApplyContextMenu(ItemListView.MenuLevel.Default);

            //
            this.OnCreated();
            this.RefreshRecentMenu();
            this.worker.DoWork += this.OnWorkerDoWork;
            this.worker.RunWorkerCompleted += this.OnWorkerCompleted;
            this.UpdateChannelLabel();
            this.UpdateServerLabel();
            this.StartUpdateCheck();

            //
            this.checkTimer = new DispatcherTimer();
            this.checkTimer.Tick += this.OnCheckTimerTick;
            this.checkTimer.Interval = System.TimeSpan.FromMinutes(15d);
            this.checkTimer.Start();
        }
        private void OnCreated()
        {
        }
        public void PostStatusMessage(string text)
        {
            // Invoke blocks the calling thread until the message box is closed.
            this.Dispatcher.Invoke(new Action(() => MessageBox.Show(text)));
        }
        public void WriteLogMessage(string text)
        {
            this.chatLog.AddRawText(text);
        }
        public void UpdateChannelLabel()
        {
            if (!string.IsNullOrEmpty(AppRuntime.GetNetworkState().LoginId))
            {
                this.channelBox.Text = string.Format(StringResolver.LookupString(-2025542547), AppRuntime.GetNetworkState().AccountId, !string.IsNullOrWhiteSpace(AppRuntime.GetNetworkState().Mnemonic) ? StringResolver.LookupString(-2025542529) + AppRuntime.GetNetworkState().Mnemonic + StringResolver.LookupString(-2025542538) : string.Empty, AppRuntime.GetNetworkState().LoginId);
            }
            else
            {
                this.channelBox.Text = StringResolver.LookupString(-2025542170);
            }
        }
        public void UpdateServerLabel()
        {
            if (!string.IsNullOrEmpty(AppRuntime.GetNetworkState().NetworkName) && !string.IsNullOrEmpty(AppRuntime.GetNetworkState().SelectedHost) && AppRuntime.GetNetworkState().SelectedPort > 0)
            {
                this.serverBox.Text = string.Format(StringResolver.LookupString(-2025542157), AppRuntime.GetNetworkState().NetworkName, AppRuntime.GetNetworkState().SelectedHost, AppRuntime.GetNetworkState().SelectedPort);
            }
            else
            {
                this.serverBox.Text = StringResolver.LookupString(-2025542184);
            }
        }
        /// <summary>
        /// 检查运行状态
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void OnCheckTimerTick(object a, EventArgs b)
        {
            // Runs only after the process has been up more than 3 hours; the timer fires every 15
            // minutes, so after that point a check is started on every tick, not once.
            if ((DateTime.Now - this.startTime).TotalHours > 3)
            {
                this.StartUpdateCheck();
            }
        }
        /// <summary>
        /// 处理后台事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">数据</param>
        private void OnWorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Runs on a pool thread; any work here that touches controls has to go through the
            // Dispatcher, as CheckForUpdate does for ShowUpdateNotice.
            switch ((ChatAction)e.Argument)
            {
                case ChatAction.IRCwxConnect:
                    {
                        this.commandRouter.Restart();
                        break;
                    }
                case ChatAction.IRCwxDisconnect:
                    {
                        this.commandRouter.Disconnect();
                        break;
                    }
                case ChatAction.AppCheckSTVersionUpdate:
                    {                                    
                        this.CheckForUpdate();
                        break;
                    }
            }
        }
        private void OnWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A disconnect reported while the worker was busy left the pending switch to here.
            if (this.reconnectPending && !this.commandRouter.IsConnected())
            {
                this.ApplyEntryState(ChatEntry.IrcDisconnected);
            }
        }
        private void OnRecentChannelClick(object sender, RoutedEventArgs e)
        {
            string header = ((MenuItem)sender).Header.ToString();
            if (this.commandRouter.IsConnected())
            {
                // Switching channel while connected needs confirmation; it then disconnects and
                // the pending channel is joined when ApplyEntryState sees the disconnect.
                if (MessageBox.Show(string.Format(StringResolver.LookupString(-2025542187), header), StringResolver.LookupString(-2025542256), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    return;
                }
                // Both fields must be set before Disconnect so the state callback can find them.
                this.reconnectPending = true;
                this.pendingChannel = header;
                this.Disconnect();
            }
            else
            {
                this.SwitchChannel(header);
            }
        }
        private void RefreshRecentMenu()
        {
            //
            if (AppRuntime.GetRecentChannels().Count() == 0)
            {
                if (this.serverListMenuItem.Items.Count > 0)
                {
                    this.serverListMenuItem.Items.Clear();
                }

                var item = new MenuItem();
                item.Header = StringResolver.LookupString(-2025541017);
                item.IsEnabled = false;
                this.serverListMenuItem.Items.Add(item);
            }
            else
            {
                if (this.serverListMenuItem.Items.Count > 0)
                {
                    this.serverListMenuItem.Items.Clear();
                }

                // Resets the recent-channel cursor before walking it, so every refresh lists from
                // the start.
                AppRuntime.GetRecentChannels().GetFirst();
                while (AppRuntime.GetRecentChannels().HasMoreElements())
                {
                    var item = new MenuItem();
                    item.Header = AppRuntime.GetRecentChannels().GetNextElement();
                    item.Click += this.OnRecentChannelClick;
                    this.serverListMenuItem.Items.Add(item);
                }
            }
        }
        public void QueueUiRefresh()
        {
            // An empty Invoke waits until the UI thread has processed work queued before it.
            this.Dispatcher.Invoke(new System.Action(() => { }));
        }
        /// <summary>
        /// 发送加入房间请求
        /// </summary>
        /// <param name="channel">房间名</param>
        public void JoinChannel(string channel)
        {
            this.itemViewController.tabManager.JoinChannel(channel);
        }
        /// <summary>
        /// 发送退出房间请求
        /// </summary>
        /// <param name="channel">房间名</param>
        public void LeaveChannel(string channel)
        {
            this.itemViewController.tabManager.LeaveChannel(channel);
        }
        public void RemoveInvitations(string channel)
        {
            this.notificationWindow.RemoveEntriesByTag(channel);
        }
        public void AppendChatLine(string text)
        {
            this.Dispatcher.Invoke(new System.Action(() => this.WriteLogMessage(text)));
        }
        public void AppendMessageFrom(string channel, ChatMessage inviter, string text)
        {
            this.Dispatcher.Invoke(new System.Action(() => this.notificationWindow.AddEntryOnUiThread(channel, inviter, text)));
        }
        public void MarkModeChangeInLog(string raw)
        {
            if (this.logWindow != null)
            {
                this.logWindow.AddSeparator();
            }
        }
        public void ForwardNotice(int code, string source, string text)
        {
            if (this.userListWindow != null)
            {
                this.userListWindow.EnqueueLine(text);
            }
            if (this.logWindow != null)
            {
                this.logWindow.AddLine(text);
            }
        }
        public void ForwardStatusUpdate(string source, string key, string value)
        {
            if (this.logWindow != null)
            {
                this.logWindow.AddProperty(source, key, value);
            }
        }
        public void ForwardAccessLine(int code, string line)
        {
            if (this.ruleEditorWindow != null)
            {
                this.ruleEditorWindow.EnqueueLine(line);
            }
        }
        public void ForwardListReply(string line)
        {
            if (this.listWindow != null)
            {
                this.listWindow.AddChannel(line);
            }
        }
        /// <summary>
        /// Always returns 0; the line is dropped silently when the router is not connected.
        /// </summary>
        public int SendRawCommand(string line)
        {
            if (this.commandRouter.IsConnected())
            {
                this.commandRouter.SendLine(line);
            }
            return 0;
        }
        /// <summary>
        /// Like SendRawCommand, but goes through the router's queue rather than sending straight
        /// away.
        /// </summary>
        public int SendAction(string line)
        {
            if (this.commandRouter.IsConnected())
            {
                this.commandRouter.QueueLine(line);
            }
            return 0;
        }
        public void ApplyContextMenu(ItemListView.MenuLevel level)
        {
            ContextMenu menu = this.chatView.ShowContextMenu(level);
            this.inputBox.ContextMenu = menu;
        }
        /// <summary>
        /// 新版本更新提示
        /// </summary>
        private void ShowUpdateNotice()
        {
            if (this.updateAvailable)
            {
                var item = new System.Windows.Documents.Run(string.Format(StringResolver.LookupString(-2025541005), this.latestVersion.ToString()));
                item.FontWeight = FontWeights.Bold;
                item.Foreground = Brushes.Firebrick;

                this.updateMenuItem.Header = item;
                this.updateMenuItem.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (this.updateMenuItem.Visibility == System.Windows.Visibility.Visible)
                {
                    this.updateMenuItem.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }
        private void CheckForUpdate()
        {
            // Any failure while fetching or parsing the feed, including a malformed version
            // string, is swallowed; isSucc stays false and the previous updateAvailable and
            // updateUrl are left as they were.
            var isSucc = false;
            try
            {
                var feed = new VersionFeed(StringResolver.LookupString(-2025541073));
                this.latestVersion = new Version(feed.FindElement(StringResolver.LookupString(-2025541097)).Value);
                this.updateUrl = feed.FindElement(StringResolver.LookupString(-2025540925)).Value;
                isSucc = true;
            }
            catch
            {

            }

            
            if (isSucc)
            {            
                // The menu is only refreshed when availability flips, so repeated checks with the
                // same result cause no UI work.
                var was = this.updateAvailable;
                if (this.latestVersion <= System.Reflection.Assembly.GetExecutingAssembly().GetName().Version)
                {
                    this.updateAvailable = false;
                }
                else
                {
                    this.updateAvailable = true;
                }
                if (was != this.updateAvailable)
                {
                    // Invoke blocks the worker thread until the UI thread has updated the menu
                    // item.
                    this.Dispatcher.Invoke(new System.Action(() => this.ShowUpdateNotice()));
                }
            }
        }
        private void StartUpdateCheck() 
        {
            // The single BackgroundWorker is shared by connect, disconnect and the update check;
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy, so a
            // second request while one is running fails rather than queueing.
            this.worker.RunWorkerAsync(ChatAction.AppCheckSTVersionUpdate);
        }
        /// <summary>
        /// 从命令行解析命令与参数
        /// </summary>
        /// <param name="text">整行文字</param>
        /// <returns>null或只含有两个元素的数组（第一个元素是命令，第二个元素是参数）</returns>
        private string[] ParseCommand(string text)
        {
            // A lone "/" or empty text yields null, which SubmitInput treats as nothing to run but
            // still records and clears the input.
            if (text.Length < 2)
            {
                return null;
            }
            // Drops the leading slash and splits once on the first space run, so "/key  abc def"
            // gives ["key", "abc def"]; the argument keeps its inner spaces.
            var parts = text.Substring(1).Split(new char[]
            {
                ' '
            }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A text of only a slash followed by spaces splits into nothing and returns null.
            return parts.Length > 0 ? parts : null;
        }
        /// <summary>
        /// 发送
        /// </summary>
        public void SubmitInput()
        {
            if (this.commandBox.Text.Length > 0)
            {
                if (this.commandBox.Text[0] == '/')
                {
                    var cs = this.ParseCommand(this.commandBox.Text);
                    if (cs != null)
                    {
                        //
                        string vs = cs[0].ToUpper();
                        if (vs == StringResolver.LookupString(-2025540984))
                        {
                            this.ShowHome();
                        }
                        else if (vs == StringResolver.LookupString(-2025540968))
                        {
                            this.Connect();
                        }
                        else if (vs == StringResolver.LookupString(-2025540970))
                        {
                            this.Disconnect();
                        }
                        else if (vs == StringResolver.LookupString(-2025540743))
                        {
                            this.chatLog.ClearLog();
                        }
                        else if (vs == StringResolver.LookupString(-2025540747))
                        {
                            GC.Collect();
                            GC.WaitForFullGCComplete();
                            GC.Collect();
                        }
                        else if (vs == StringResolver.LookupString(-2025540798))
                        {
                            // With an argument the key is set to it; without one the undo flag is
                            // passed, so ApplyChannelKey sends the variant that carries no key.
                            if (cs.Length > 1)
                            {
                                this.SetChannelKey(cs[1], false);
                            }
                            else
                            {
                                this.SetChannelKey(null, true);
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540769))
                        {
                            this.ClearChannelKey();
                        }
                        else if (vs == StringResolver.LookupString(-2025542063))
                        {
                            if (cs.Length > 1)
                            {
                                this.SendRawCommand(StringResolver.LookupString(-2025542869) + cs[1]);
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540822))
                        {
                            if (cs.Length > 1)
                            {
                                if (this.commandRouter.IsConnected())
                                {
                                    this.SendChannelMessage(cs[1]);
                                }
                                else
                                {
                                    this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541540));
                                }
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540827))
                        {
                            this.ShowListWindow();
                        }
                        else if (vs == StringResolver.LookupString(-2025540812))
                        {
                            // This branch records and clears the input before the modal prompt
                            // opens and then returns early, so the common history step at the end
                            // is not run twice.
                            this.inputHistory.Add(this.commandBox.Text);
                            this.commandBox.Text = string.Empty;
                            var str = AppRuntime.GuestPass;
                            str = this.PromptText(StringResolver.LookupString(-2025541619), str);
                            // A cancelled or blank prompt leaves the stored guest pass unchanged;
                            // it is only saved when the trimmed value differs.
                            if (str != null)
                            {
                                str = str.Trim();
                            }
                            if (!string.IsNullOrEmpty(str) && AppRuntime.GuestPass != str)
                            {
                                AppRuntime.GuestPass = str;
                                AppRuntime.SaveConfiguration();
                            }
                            return;
                        }
                        else if (vs == StringResolver.LookupString(-2025540860))
                        {
                            // This command needs permission level 3 or higher on the account; the
                            // ones below need level 2.
                            if (this.appState.Account.Level >= 3)
                            {
                                if (cs.Length > 1)
                                {
                                    try
                                    {
                                        this.SendRawCommand(string.Format(StringResolver.LookupString(-2025541613), this.appState.Label, cs[1]));
                                        // The local echo is only added after the raw send returns,
                                        // so a throw from formatting or sending skips it.
                                        this.chatLog.AddEmoteLine(this.appState.Account, cs[1]);
                                    }
                                    catch 
                                    { 
                                    }
                                }
                            }
                            else
                            {
                                this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541382));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025543202))
                        {
                            if (this.appState.Account.Level >= 2)
                            {
                                if (cs.Length > 1)
                                {
                                    try
                                    {
                                        this.SendRawCommand(string.Format(StringResolver.LookupString(-2025541449), this.appState.Label, cs[1]));
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            else
                            {
                                this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541480));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025545704))
                        {
                            if (this.appState.Account.Level >= 2)
                            {
                                if (cs.Length > 1)
                                {
                                    try
                                    {
                                        this.SendRawCommand(string.Format(StringResolver.LookupString(-2025541336), this.appState.Label, cs[1]));
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            else
                            {
                                this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541480));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540632))
                        {
                            if (this.appState.Account.Level >= 2)
                            {
                                if (cs.Length > 1)
                                {
                                    try
                                    {
                                        this.SendRawCommand(string.Format(StringResolver.LookupString(-2025541325), this.appState.Label, cs[1]));
                                    }
                                    catch
                                    {

                                    }
                                }
                            }
                            else
                            {
                                this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541480));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540634))
                        {
                            if (this.appState.Account.Level >= 2)
                            {
                                try
                                {
                                    this.SendRawCommand(string.Format(StringResolver.LookupString(-2025541347), this.appState.Label));
                                }
                                catch
                                {

                                }
                            }
                            else
                            {
                                this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541480));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540660))
                        {
                            if (this.appState.Account.Level >= 2)
                            {
                                try
                                {
                                    this.SendRawCommand(string.Format(StringResolver.LookupString(-2025541137), this.appState.Label));
                                }
                                catch
                                {

                                }
                            }
                            else
                            {
                                this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541480));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540654))
                        {
                            this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541135));
                        }
                        else if (vs == StringResolver.LookupString(-2025540694))
                        {
                            // Like the guest pass branch, history is recorded and the box cleared
                            // before the prompt, then the method returns early.
                            this.inputHistory.Add(this.commandBox.Text);
                            this.commandBox.Text = string.Empty;
                            string p2 = string.Empty;
                            if (cs.Length > 1)
                            {
                                p2 = cs[1];
                            }
                            p2 = this.PromptText(StringResolver.LookupString(-2025539843), p2);
                            // Both raw lines are sent only when the prompt returns a non-empty
                            // value; the argument typed after the command only pre-fills the
                            // prompt.
                            if (!string.IsNullOrEmpty(p2))
                            {
                                try
                                {
                                    this.SendRawCommand(string.Format(StringResolver.LookupString(-2025539928), this.appState.Label, p2));
                                    this.SendRawCommand(string.Format(StringResolver.LookupString(-2025539919), this.appState.Label, p2));
                                }
                                catch
                                {

                                }
                            }
                            return;
                        }
                        else if (vs == StringResolver.LookupString(-2025540697))
                        {
                            if (cs.Length > 1)
                            {
                                // Replaces a placeholder in the user's raw text with the current
                                // channel before sending it as is.
                                this.SendRawCommand(cs[1].Replace(StringResolver.LookupString(-2025539961), this.appState.Label));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540687))
                        {
                            // The argument is required to be present but is not used in the line
                            // that is sent.
                            if (cs.Length > 1)
                            {
                                this.SendRawCommand(string.Format(StringResolver.LookupString(-2025539949), this.appState.Label));
                            }
                        }
                        else if (vs == StringResolver.LookupString(-2025540726))
                        {
                            this.chatView.RequestRefresh();
                        }
                        else if (vs == StringResolver.LookupString(-2025540731))
                        {
                            this.chatLog.isLive = true;
                        }
                        else if (vs == StringResolver.LookupString(-2025540718))
                        {
                            this.chatLog.isLive = false;
                        }
                        else if (vs == StringResolver.LookupString(-2025541534))
                        {
                            var sr = new System.Text.StringBuilder();
                            sr.AppendFormat(StringResolver.LookupString(-2025539770), AppRuntime.ReconnectAttempts, AppRuntime.GetRateLimiter().Count(), AppRuntime.GetConnectionState().GetSent(), AppRuntime.GetConnectionState().GetReceived());
                            this.WriteLogMessage(sr.ToString());
                        }
                        else if (vs == StringResolver.LookupString(-2025541515))
                        {
                            this.WriteLogMessage(this.chatLog.GetSelectedLength().ToString());
                        }
                        else if (vs == StringResolver.LookupString(-2025541565))
                        {
                            AppRuntime.SaveConfiguration();
                        }
                        else
                        {
                            this.chatLog.HandleSystemCommand(string.Format(StringResolver.LookupString(-2025539791), cs[0]));
                        }
                    }
                    //
                    this.inputHistory.Add(this.commandBox.Text);
                    this.commandBox.Text = string.Empty;
                }
                else
                {
                    // A plain message when not connected stays in the box so it can be resent, and
                    // only a notice is shown.
                    if (this.commandRouter.IsConnected())
                    {
                        // When the style prefix is non-empty the message is wrapped with it, and
                        // the same wrapped text is both sent and echoed locally.
                        var eq = AppRuntime.GetMessageStyle().StyleSummary.Length > 0 ? string.Format(StringResolver.LookupString(-2025539594), AppRuntime.GetMessageStyle().StyleSummary, this.commandBox.Text) : this.commandBox.Text;
                        this.commandRouter.SendLine(string.Format(StringResolver.LookupString(-2025539619), this.appState.Label, eq));
                        this.chatLog.AddMessageWithSpan(this.appState.Account, eq);
                        // History keeps the text as typed, without the style prefix.
                        this.inputHistory.Add(this.commandBox.Text);
                        this.commandBox.Text = string.Empty;
                    }
                    else
                    {
                        this.chatLog.HandleSystemCommand(StringResolver.LookupString(-2025541540));
                    }
                }
            }
        }
        /// <summary>
        /// 发送按钮
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void OnSubmitClick(object a, RoutedEventArgs b)
        {
            this.SubmitInput();
        }
        public void QueueStateUpdate(ConnectionState2 state)
        {
            this.Dispatcher.Invoke(new System.Action(() => this.UpdateStateControls(state)));
        }
        public void UpdateStateControls(ConnectionState2 state)
        {
            if (state == ConnectionState2.IrcDisconnected)
            {
                if (this.ruleEditorWindow != null)
                {
                    this.ruleEditorWindow.ShowChannelName();
                }
                if (this.userListWindow != null)
                {
                    this.userListWindow.UpdateServerLabel();
                }
            }
        }
        private void QueueEntryUpdate(ChatEntry entry)
        {
            this.Dispatcher.Invoke(new Action(() => this.ApplyEntryState(entry)));
        }

        /// <summary>
        /// 状态的改变要更新菜单
        /// </summary>
        /// <param name="entry"></param>
        private void ApplyEntryState(ChatEntry entry)
        {
            switch (entry)
            {
                case ChatEntry.ClientIpOnOffline:
                    {
                        this.SetConnectingState();
                        break;
                    }
                // Connect and disconnect events are handled alike: the menu returns to its idle
                // state and any pending channel switch starts.
                case ChatEntry.IrcConnected:
                case ChatEntry.IrcDisconnected:
                    {
                        //
                        this.disconnectMenuItem.IsEnabled = true;
                        this.connectMenuItem.IsEnabled = true;
                        this.reconnectMenuItem.IsEnabled = false;

                        // SwitchChannel calls Connect, which starts the worker again, so while
                        // the worker is still busy OnWorkerCompleted makes the switch; the flag
                        // is cleared afterwards, and an empty pending channel is ignored.
                        if (this.reconnectPending && !this.worker.IsBusy)
                        {
                            this.SwitchChannel(this.pendingChannel);
                            this.reconnectPending = false;
                        }
                        break;
                    }
            }
        }
        private void SwitchChannel(string channel)
        {
            if (!string.IsNullOrEmpty(channel))
            {
                // Updates the session label and the stored current channel together so both point
                // at the same channel before connecting.
                this.appState.Label = AppRuntime.CurrentChannelName = channel;
                this.Connect();
            }
        }
        private void SetConnectingState()
        {
            this.disconnectMenuItem.IsEnabled = false;
            this.connectMenuItem.IsEnabled = false;
            this.reconnectMenuItem.IsEnabled = true;
        }
        private void Connect()
        {
            // Missing login, password or channel opens the account dialog instead of connecting;
            // its closing handler may then call Connect again.
            if (this.NeedsAccount())
            {
                this.ShowServerAccountDialog();
                return;
            }
            // A missing network name, host or zero port shows an error and opens the server list.
            if (this.IsServerMissing())
            {
                System.Windows.MessageBox.Show(StringResolver.LookupString(-2025539678), StringResolver.LookupString(-2025540494), MessageBoxButton.OK, MessageBoxImage.Hand);
                this.ShowServerListWindow();

                return;
            }
            //
            this.worker.RunWorkerAsync(ChatAction.IRCwxConnect);

            //
            this.SetConnectingState();

            //
            AppRuntime.GetRecentChannels().AddToRecentlyCreatedChannelsList(System.DateTime.Now, this.appState.Label);
            AppRuntime.SaveRecentChannels();
            this.RefreshRecentMenu();
        }


        private void ShowHome()
        {

        }
        private void Disconnect()
        {
            this.worker.RunWorkerAsync(ChatAction.IRCwxDisconnect);
        }
        private void OnConnectClick(object a, RoutedEventArgs b)
        {
            this.Connect();
        }

        private void EditChannelPassword()
        {
            string pw = this.appState.Account.AwayMessage;
            var port = new NamePromptWindow { ValidateInput = false };
            port.SetEnteredText(pw);
            port.Title = StringResolver.LookupString(-2025540518);
            port.Owner = this;
            port.ShowDialog();
            pw = port.GetEnteredText();
            // Whatever the dialog returns is saved as both the account value and the stored
            // default, with no check that it changed.
            AppRuntime.DefaultAwayMessage = this.appState.Account.AwayMessage = pw;
            AppRuntime.SaveConfiguration();
        }
        /// <summary>
        /// 弹出输入窗口
        /// </summary>
        /// <param name="title"></param>
        /// <param name="pw"></param>
        /// <returns></returns>
        private string PromptText(string title, string pw)
        {
            var port = new NamePromptWindow();
            port.SetEnteredText(pw);
            port.Title = title;
            port.Owner = this;
            port.ShowDialog();
            return port.GetEnteredText();
        }
        //
        private void ShowLogWindow()
        {
            if (this.logWindow == null)
            {
                this.logWindow = new LogWindow(this);
            }
            this.logWindow.Owner = this;
            this.logWindow.Show();
        }
        public void OnLogWindowClosed()
        {
            this.logWindow = null;
        }
        private void ShowUserListWindow()
        {
            if (this.userListWindow == null)
            {
                this.userListWindow = new UserListWindow(this);
            }
            this.userListWindow.Owner = this;
            this.userListWindow.Show();
        }
        public void OnUserWindowClosed()
        {
            this.userListWindow = null;
        }
        private void ShowRuleEditorWindow()
        {
            if (this.ruleEditorWindow == null)
            {
                this.ruleEditorWindow = new RuleEditorWindow(this);
            }
            this.ruleEditorWindow.Owner = this;
            this.ruleEditorWindow.Show();
        }
        public void OnRuleEditorWindowClosed()
        {
            this.ruleEditorWindow = null;
        }
        private void ShowListWindow()
        {
            if (this.listWindow == null)
            {
                this.listWindow = new ListWindow(this);
            }
            // Unlike the other tool windows, this one is shown without an owner.
            this.listWindow.Show();
        }
        public void OnListWindowClosed()
        {
            this.listWindow = null;
        }
        private void ShowDiagnosticsWindow()
        {
            if (this.diagnosticsWindow == null)
            {
                this.diagnosticsWindow = new DiagnosticsWindow();
            }
            this.diagnosticsWindow.Owner = this;
            this.diagnosticsWindow.Show();
        }
        /// <summary>
        /// Clears the diagnostics window reference so the next open creates a new one.
        /// </summary>
        public void OnDiagnosticsWindowClosed()
        {
            this.diagnosticsWindow = null;
        }
        private void OnDiagnosticsClick(object a, RoutedEventArgs b)
        {
            this.ShowDiagnosticsWindow();
        }
        public void ShowServerListWindow()
        {
            if (this.serverListWindow == null)
            {
                this.serverListWindow = new ServerListWindow(this);
            }
            this.serverListWindow.Owner = this;
            this.serverListWindow.Show();
        }
        public void OnServerListWindowClosed()
        {
            this.serverListWindow = null;
        }
        private void ShowSettingsWindow()
        {
            if (this.settingsWindow == null)
            {
                this.settingsWindow = new SettingsWindow();
            }
            this.settingsWindow.Owner = this;
            this.settingsWindow.Show();
        }
        /// <summary>
        /// Clears the settings window reference so the next open creates a new window.
        /// </summary>
        public void OnSettingsWindowClosed()
        {
            this.settingsWindow = null;
        }
        public void ApplyFontSize()
        {
            this.chatLog.ApplyViewSettings();
            // The list font size is only applied when it differs from the current one and is above
            // 4, so a stored value of 4 or less keeps the current size.
            if (AppRuntime.GetMessageStyle().FontSize != this.chatView.EntryList.FontSize && AppRuntime.GetMessageStyle().FontSize > 4d)
            {
                this.chatView.EntryList.FontSize = AppRuntime.GetMessageStyle().FontSize;
            }
        }
        private void OnSettingsClick(object a, RoutedEventArgs b)
        {
            this.ShowSettingsWindow();
        }
        public void OnDialogClosed(bool accepted)
        {
            this.UpdateChannelLabel();

            //
            this.appState.Label = AppRuntime.CurrentChannelName;
            this.serverAccountWindow = null;

            //
            if (accepted)
            {
                this.Connect();
            }
        }
        private bool NeedsAccount()
        {
            return this.IsLoginMissing() || this.IsChannelMissing();
        }
        private bool IsLoginMissing()
        {
            if (string.IsNullOrEmpty(AppRuntime.GetNetworkState().LoginId) || string.IsNullOrEmpty(AppRuntime.GetNetworkState().Password))
            {
                return true;
            }
            return false;
        }
        private bool IsChannelMissing()
        {
            if (string.IsNullOrEmpty(AppRuntime.CurrentChannelName))
            {
                return true;
            }
            return false;
        }
        private bool IsServerMissing()
        {
            var si = AppRuntime.GetNetworkState();
            if (string.IsNullOrEmpty(si.NetworkName) || string.IsNullOrEmpty(si.SelectedHost) || si.SelectedPort == 0)
            {
                return true;
            }
            return false;
        }
        private void ShowServerAccountDialog()
        {
            if (this.serverAccountWindow == null)
            {
                this.serverAccountWindow = new ServerAccountWindow();
            }
            this.serverAccountWindow.Owner = this;
            this.serverAccountWindow.ShowDialog();
        }
        private void OnCommandPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                // Up first steps back through history; if that is not possible, the current text
                // is handed to the history and whatever it returns is shown.
                if (this.inputHistory.StepBack())
                {
                    this.commandBox.Text = this.inputHistory.Current();
                }
                else
                {
                    if (this.inputHistory.CanStartWalk())
                    {
                        this.commandBox.Text = this.inputHistory.StartWalk(this.commandBox.Text);
                    }
                }
            }
            else if(e.Key == Key.Down)
            {
                if (this.inputHistory.StepForward())
                {
                    this.commandBox.Text = this.inputHistory.Current();
                }
            }
        }
        private void OnCommandKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.SubmitInput();
            }
        }
        private void OnSelectionChanged(object a, EventArgs b)
        {
            this.appState.IsMuted = false;
            this.inputGrid.Background = Brushes.Transparent;
            if (!this.appState.Account.IsAway)
            {
                this.inputBox.Foreground = Brushes.Black;
            }
            else
            {
                this.inputBox.Foreground = Brushes.DimGray;
            }
            this.inputBorder.BorderThickness = new Thickness(0d);
        }
        public void SendDefaultMessage()
        {
            ChatMessage now = this.chatView.GetSelectedEntry();
            if (now == null)
            {
                return;
            }
            this.itemViewController.tabManager.OpenTab(now, this.appState.Label, string.Empty);
        }
        private void OnOpenRequested(object a, EventArgs b)
        {
            this.SendDefaultMessage();
        }
        /// <summary>
        /// 获得焦点
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void OnInputGotFocus(object a, RoutedEventArgs b)
        {
            // Focus on the status box fires the toggle handler and marks the session muted;
            // OnSelectionChanged clears the mute again.
            this.ToggleRequested?.Invoke(this, null);
            this.appState.IsMuted = true;
            this.inputBox.Foreground = Brushes.White;
            this.inputGrid.Background = this.FindResource(StringResolver.LookupString(-2025540562)) as System.Windows.Media.SolidColorBrush;
            this.inputBorder.BorderThickness = new Thickness(0.5);
            this.chatView.UpdateButtonState(true, this.appState.Account);
        }
        private void OnInputLostFocus(object a, RoutedEventArgs b)
        {
            this.inputGrid.Background = Brushes.LightGray;
            this.inputBox.Foreground = Brushes.Black;
        }
        private void OnInputContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu name picks which status level the menu items are built for; an unknown name
            // leaves the menu as it is.
            var el = ((FrameworkElement)e.Source).ContextMenu;
            var name = el.Name;
            if (name == StringResolver.LookupString(-2025540554))
            {
                this.chatView.UpdateMenuState(true, ItemListView.MenuLevel.UserOnline, this.appState.Account, el);
            }
            else if (name == StringResolver.LookupString(-2025540589))
            {
                this.chatView.UpdateMenuState(true, ItemListView.MenuLevel.UserAway, this.appState.Account, el);
            }
            else if (name == StringResolver.LookupString(-2025540355))
            {
                this.chatView.UpdateMenuState(true, ItemListView.MenuLevel.UserBusy, this.appState.Account, el);
            }
            else if (name == StringResolver.LookupString(-2025540411))
            {
                this.chatView.UpdateMenuState(true, ItemListView.MenuLevel.UserInvisible, this.appState.Account, el);
            }
        }

        private void OnCopyNameClick(object a, RoutedEventArgs b)
        {
            this.chatView.CopyEntryName();
        }
        private void OnPromoteClick(object a, RoutedEventArgs b)
        {
            this.chatView.TogglePromote();
        }
        private void OnFavoriteClick(object a, RoutedEventArgs b)
        {
            this.chatView.ToggleFavorite();
        }
        private void SendChannelMessage(string text)
        {
            // Sends without checking the connection here; SendRawCommand drops the line when not
            // connected, but the message is still echoed locally.
            this.SendRawCommand(string.Format(StringResolver.LookupString(-2025540436), this.appState.Label, text));
            this.chatLog.ShowChatMessage(this.appState.Account, text);
        }
        private void OnReplyClick(object a, RoutedEventArgs b)
        {
            if (this.commandRouter.IsConnected() && this.commandBox.Text.Length > 0)
            {
                this.SendChannelMessage(this.commandBox.Text);
                this.inputHistory.Add(this.commandBox.Text);
                this.commandBox.Text = string.Empty;
            }
        }
        private void SetChannelKey(string key, bool undo)
        {
            this.ApplyChannelKey(key, undo, 1);
        }
        private void ClearChannelKey()
        {
            // Clearing is only sent when the account flag shows a key is currently set.
            if (this.appState.Account.IsAway)
            {
                this.ApplyChannelKey(null, true, 0);
            }
        }
        /// <summary>
        /// 发送房间操作
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="undo">undo</param>
        /// <param name="command">cmd</param>
        private void ApplyChannelKey(string key, bool undo, int command)
        {
            // The key used is the argument if given, else the stored account value; with undo set
            // no key is used at all.
            string value = null;
            if (!undo)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    value = key;
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.appState.Account.AwayMessage))
                    {
                        value = this.appState.Account.AwayMessage;
                    }
                }
            }
            // Nothing is sent when not connected; command is 1 to set the key and 0 to remove it,
            // and other values send nothing.
            if (this.commandRouter.IsConnected())
            {
                if (command == 1)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        this.SendRawCommand(string.Format(StringResolver.LookupString(-2025540468), this.appState.Label, value));
                    }
                    else
                    {
                        this.SendRawCommand(string.Format(StringResolver.LookupString(-2025540463), this.appState.Label));
                    }
                }
                else if (command == 0)
                {
                    this.SendRawCommand(string.Format(StringResolver.LookupString(-2025540255), this.appState.Label));
                }
            }
        }

        private void OnPartClick(object a, RoutedEventArgs b)
        {
            // The Key button toggles: it sets a key without a value when none is set and removes
            // it otherwise.
            if (!this.appState.Account.IsAway)
            {
                this.ApplyChannelKey(null, true, 1);
            }
            else
            {
                this.ApplyChannelKey(null, true, 0);
            }
        }
        private void OnEditTargetClick(object a, RoutedEventArgs b)
        {
            this.EditChannelPassword();
        }
        private void OnDefaultMessageClick(object a, RoutedEventArgs b)
        {
            this.SendDefaultMessage();
        }
        private void OnWindowClosed(object a, EventArgs b)
        {
        }
        private void OnWindowLoaded(object a, RoutedEventArgs b)
        {
            this.windowHandle = AppRuntime.GetWindowHandle(this);
        }
        private void OnAccountMenuClick(object a, RoutedEventArgs b)
        {
            this.ShowServerAccountDialog();
        }

        private void OnDisconnectClick(object a, RoutedEventArgs b)
        {
            this.Disconnect();
        }

        private void OnRuleEditorClick(object a, RoutedEventArgs b)
        {
            this.ShowRuleEditorWindow();
        }

        private void OnUserListClick(object a, RoutedEventArgs b)
        {
            this.ShowUserListWindow();
        }
        private void OnListClick(object a, RoutedEventArgs b)
        {
            this.ShowListWindow();
        }
        private void OnLogClick(object a, RoutedEventArgs b)
        {
            this.ShowLogWindow();
        }
        private void OnListMenuClick(object a, RoutedEventArgs b)
        {
        }
        private void OnHelpClick(object a, RoutedEventArgs b)
        {
            System.Windows.MessageBox.Show(StringResolver.LookupString(-2025540226), StringResolver.LookupString(-2025540272), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        private void OnSupportClick(object a, RoutedEventArgs b)
        {
            System.Windows.MessageBox.Show(StringResolver.LookupString(-2025540226), StringResolver.LookupString(-2025540272), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
        private void OnNetworkMenuClick(object a, RoutedEventArgs b)
        {
            this.ShowServerListWindow();
        }
        private void OnUpdateMenuClick(object a, RoutedEventArgs b)
        {
            // The link is only set after a successful feed read, so before that the click does
            // nothing.
            if (!string.IsNullOrEmpty(this.updateUrl))
            {
                AppRuntime.OpenUrl(this.updateUrl);
            }
        }
    }
}
