/*
 * Holds the chat client's process-wide state in static fields (network connection details, message
 * style, stored accounts, the servers model and recent channels) and moves it to and from JSON
 * files in a data folder. LoadConfiguration picks that folder, reads the config file, loads
 * credentials and the current network's server list, fills NetworkState and the message style, and
 * saves the config back when it had to create a guest pass. SaveConfiguration and
 * SaveRecentChannels write state back out. Other code reaches the shared objects through the Get*
 * accessors, so a replacement such as ApplyCurrentNetwork assigning serversModel is seen by every
 * later caller. The remaining members are helpers for window flashing, sound, passwords,
 * replacement, code pages and parsing.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using AccountSelector;
using Newtonsoft.Json;
using sabertooth.Models;

public static partial class AppRuntime
{
    /// <summary>
    /// Win32 FlashWindow with bInvert true toggles the window's caption and taskbar button once;
    /// the return value reports the window's state before the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint = "FlashWindow")]
    private static extern bool FlashWindow(IntPtr hwnd,
bool bInvert);
    /// <summary>
    /// Built from an application resource stream during type initialization, so a failing resource
    /// lookup here makes the first use of AppRuntime throw a TypeInitializationException.
    /// </summary>
    private static System.Media.SoundPlayer notificationSound = new System.Media.SoundPlayer(Application.GetResourceStream(new Uri(StringResolver.LookupString(-2025551234))).Stream);
    private static NetworkState networkState = new NetworkState();
    private static ChatSettings messageStyle = new ChatSettings();
    private static RecentChannelList recentChannels = new RecentChannelList();
    private static AccountStore credentials = new AccountStore();
    /// <summary>
    /// Each path field pairs GetDataFilePath with a file name and is cast to string wherever a path
    /// is needed. InitializeDataFolder sets ConfigFile and ServersFile to null when no data folder
    /// can be created, and ApplyCurrentNetwork checks for that.
    /// </summary>
    public static LazyString ConfigFile = new LazyString(new Func<string, string>(GetDataFilePath), StringResolver.LookupString(-2025524190));
    public static LazyString RecentChannelsFile = new LazyString(new Func<string, string>(GetDataFilePath), StringResolver.LookupString(-2025524222));
    public static LazyString CredentialsFile = new LazyString(new Func<string, string>(GetDataFilePath), StringResolver.LookupString(-2025523985));
    public static LazyString ServersFile = new LazyString(new Func<string, string>(GetDataFilePath), StringResolver.LookupString(-2025524023));

    public static string BundledServersUri = StringResolver.LookupString(-2025524006);
    public static bool HasWritableFolder = false;
    public static string DataFolder = null;
    public static string CurrentChannelName = null;
    public static string GuestPass = null;
    public static string DefaultAwayMessage = String.Empty;
    public static string DefaultProfileName = StringResolver.LookupString(-2025524090);
    public static string DefaultNetworkName = StringResolver.LookupString(-2025523856);
    public static string DefaultChannelName = StringResolver.LookupString(-2025523896);
    public static string DefaultServerName = StringResolver.LookupString(-2025523901);
    public static string DefaultLoginName = StringResolver.LookupString(-2025523883);
    public static string DefaultNickName = StringResolver.LookupString(-2025523906);
    /// <summary>
    /// Number of characters GenerateRandomPassword produces.
    /// </summary>
    public static int PasswordLength = 16;

    private static BufferPool rateLimiter = new BufferPool(16, 2048);
    private static ConnectionState connectionState = new ConnectionState();
    private static IRCmServersModel serversModel = new IRCmServersModel();

    /// <summary>
    /// Null until SetLifecycle is called; RaiseLifecycle uses a null-conditional call, so it does
    /// nothing before then.
    /// </summary>
    private static MainWindow2 mainWindow = null;

    public static int ReconnectAttempts = 0;

    public static void SetLifecycle(MainWindow2 window)
    {
        mainWindow = window;
    }
    public static void RaiseLifecycle()
    {
       mainWindow?.UpdateServerLabel();
    }

    public static ConnectionState GetConnectionState()
    {
        return connectionState;
    }

    public static BufferPool GetRateLimiter()
    {
        return rateLimiter;
    }

    public static AccountStore GetCredentials()
    {
        return credentials;
    }

    public static IRCmServersModel GetServersModel()
    {
        return serversModel;
    }

    public static RecentChannelList GetRecentChannels()
    {
        return recentChannels;
    }

    // Returns our Windows Handle
    public static IntPtr GetWindowHandle(Window window)
    {
        // WindowInteropHelper.Handle is IntPtr.Zero until the window's native handle exists, which
        // is why the flash helpers check for Zero.
        var wih = new WindowInteropHelper(window);
        return wih.Handle;
    }

    /// <summary>
    /// Flashes only while the window is not the active one and returns FlashWindow's result; it
    /// returns false for a zero handle or an active window.
    /// </summary>
    public static bool FlashIfInactive(IntPtr WindowHandle, Window window)
    {
        if (WindowHandle == System.IntPtr.Zero)
            return false;
        if (!window.IsActive)
        {
            //Setting of Taskbar to Flashing State
            return FlashWindow(WindowHandle, true);
        }
        return false;

    }

    /// <summary>
    /// Same as FlashIfInactive but flashes whether or not the window is active.
    /// </summary>
    public static bool FlashHandle(IntPtr WindowHandle)
    {
        if (WindowHandle == System.IntPtr.Zero)
            return false;
        return FlashWindow(WindowHandle, true);

    }

    public static void PlayAlertSound()
    {
        notificationSound.Play();
    }

    /// <summary>
    /// Appends a font fragment, a color fragment, a bold marker and an italic marker, each only
    /// when its setting is present, then wraps the whole string in an outer format. The wrap is
    /// skipped when nothing was appended, so settings with no font, color, bold or italic get an
    /// empty StyleSummary. The result is stored on the settings object, not returned.
    /// </summary>
    public static void BuildStyleSummary(ChatSettings settings)
    {
        string style = string.Empty;
        if (!string.IsNullOrEmpty(settings.GetFontFamily()))
            style += string.Format(StringResolver.LookupString(-2025523950), settings.GetFontFamily());
        if (!string.IsNullOrEmpty(settings.GetColor()))
            style += string.Format(StringResolver.LookupString(-2025523744), settings.GetColor());
        if (settings.Bold)
            style += StringResolver.LookupString(-2025526790);
        if (settings.Italic)
            style += StringResolver.LookupString(-2025526795);
        if (!string.IsNullOrEmpty(style))
            style = string.Format(StringResolver.LookupString(-2025523714), style);
        settings.StyleSummary = style;
    }

    /// <summary>
    /// Recomputes the summary of the shared style; SetMessageStyle replaces the object without
    /// doing this, so callers must refresh afterwards.
    /// </summary>
    public static void RefreshMessageStyle()
    {
        BuildStyleSummary(messageStyle);
    }

    public static ChatSettings GetMessageStyle()
    {
        return messageStyle;
    }

    public static void SetMessageStyle(ChatSettings settings)
    {
        messageStyle = settings;
    }

    public static string GetCurrentTimestamp()
    {
        return DateTime.Now.ToString(StringResolver.LookupString(-2025523776));
    }

    /// <summary>
    /// Strips a leading "%#" pair; the length check keeps "" and "%" from indexing past the end.
    /// Two case-sensitive replacements are then applied to the builder in place.
    /// </summary>
    public static string SanitizeText(string text)
    {
        StringBuilder builder = new StringBuilder(text);
        if (builder.Length >= 2 && builder[0] == '%' && builder[1] == '#')
            builder.Remove(0, 2);
        ReplaceInBuilder(builder, StringResolver.LookupString(-2025523782), StringResolver.LookupString(-2025543153), true);
        ReplaceInBuilder(builder, StringResolver.LookupString(-2025523787), StringResolver.LookupString(-2025523828), true);
        return builder.ToString();
    }

    /// <summary>
    /// Each character comes from four random bytes read as a uint, reduced modulo 93 and offset by
    /// 33, giving codes 33 to 125 ('!' to '}'). For example a uint of 100 gives 100 % 93 = 7, then
    /// 40, which is '('. The loop runs PasswordLength times.
    /// </summary>
    public static string GenerateRandomPassword()
    {
        string password = string.Empty;
        using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
        {
            byte[] buffer = new byte[4];
            for (int i = 0; i < PasswordLength; i++)
            {
                rng.GetBytes(buffer);
                int value = 33 + (int)(BitConverter.ToUInt32(buffer, 0) % 93);
                password += Convert.ToChar(value).ToString();
            }
        }
        return password;
    }

    /// <summary>
    /// Reads the embedded JSON at BundledServersUri into context.Loaded and runs
    /// ServerLoadContext.ImportNetwork for four network names against the given target model.
    /// ShouldPersist starts false, so the target is saved only if the import step set it. Errors
    /// during saving are swallowed.
    /// </summary>
    public static void LoadBundledServers(IRCmServersModel servers)
    {
        ServerLoadContext context = new ServerLoadContext();
        context.Target = servers;
        context.ShouldPersist = false;
        string json;
        using (System.IO.StreamReader reader = new System.IO.StreamReader(Application.GetResourceStream(new Uri(BundledServersUri)).Stream))
            json = reader.ReadToEnd();
        context.Loaded = JsonConvert.DeserializeObject<IRCmServersModel>(json);
        Action<string> importNetwork = new Action<string>(context.ImportNetwork);
        importNetwork(StringResolver.LookupString(-2025523836));
        importNetwork(StringResolver.LookupString(-2025523817));
        importNetwork(StringResolver.LookupString(-2025522590));
        importNetwork(StringResolver.LookupString(-2025522564));
        if (context.ShouldPersist)
        {
            try
            {
                context.Target.SaveToFile(null);
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Does nothing without a writable data folder or when ServersFile was nulled by
    /// InitializeDataFolder. It loads the servers file, falls back to the bundled list when it
    /// holds no servers, and makes the result the shared servers model. It then copies the current
    /// network's settings and socket addresses into networkState.
    /// </summary>
    public static void ApplyCurrentNetwork()
    {
        if (!HasWritableFolder || ServersFile == null)
            return;

        IRCmServersModel servers = ConfigStorage.Load<IRCmServersModel>((string)ServersFile, true);
        if (servers.Servers.Count == 0)
            LoadBundledServers(servers);
        serversModel = servers;

        //Load Current IRc Server Info
        try
        {
            // Any exception while reading the name is swallowed and leaves NetworkName as it was.
            networkState.NetworkName = servers.CurrentNetworkName;
        }
        catch
        {
        }

        // With no network name the method stops here, so Sockets and the other networkState fields
        // keep their previous values.
        if (string.IsNullOrEmpty(networkState.NetworkName))
            return;

        // Only the first entry whose NetworkServerName matches is used; later duplicates are
        // ignored.
        var currentIRCServerInfo = servers.Servers.Where(serv => serv.NetworkServerName == networkState.NetworkName).FirstOrDefault();

        if (currentIRCServerInfo == null)
            return;

        // Cleared before refilling so that sockets from a previously applied network do not
        // remain.
        networkState.Sockets.Clear();
        networkState.IrcMessagesPerSec = currentIRCServerInfo.IRCMessagesPerSec;
        networkState.IsOper = currentIRCServerInfo.IsOper;
        networkState.ProfileBaseUrl = currentIRCServerInfo.ProfileBaseURL;

        foreach (SocketAddrInfo socketAddrInfo in currentIRCServerInfo.SocketAddr)
        {
            ServerEntry mySockInfo = new ServerEntry();
            mySockInfo.Host = socketAddrInfo.DomainOrIP;
            mySockInfo.Port = socketAddrInfo.Port;
            // Entries with a blank host are dropped, so PickRandomSocket only chooses addresses
            // that have a host.
            if (!String.IsNullOrWhiteSpace(mySockInfo.Host))
                networkState.Sockets.Add(mySockInfo);
        }
    }

    public static void ResetState()
    {
    }

    /// <summary>
    /// InitializeDataFolder runs first so that the path fields resolve to the chosen folder. The
    /// full load happens only when the config file exists; otherwise only the style summary is
    /// refreshed. The method returns true in every case that does not throw.
    /// </summary>
    public static bool LoadConfiguration()
    {
        bool guestPassCreated = false;
        InitializeDataFolder();
        if (System.IO.File.Exists((string)ConfigFile))
        {
            ConfigModel config = ConfigStorage.Load<ConfigModel>((string)ConfigFile, true);
            // Credentials and the network must be loaded before AccountId and the account are
            // looked up.
            LoadCredentials();
            ApplyCurrentNetwork();
            if (!string.IsNullOrWhiteSpace(config.CurrentNetwork))
            {
                // The account id comes from the selected account of the network named in the
                // config, looked up in the credentials loaded just above.
                NetworkEntry network = GetCredentials().FindNetwork(config.CurrentNetwork);
                if (network != null)
                    networkState.AccountId = network.GetSelectedAccountId();
            }
            // AccountId stays 0 when no network matched, and then login details are left unset.
            if (networkState.AccountId != 0)
            {
                AccountRecord account = credentials.FindAccount(networkState.NetworkName, networkState.AccountId);
                if (account != null)
                {
                    networkState.LoginId = account.Lid;
                    networkState.Password = account.Pwd;
                    networkState.Mnemonic = account.Mnemonic;
                }
            }
            // Called after ApplyCurrentNetwork has rebuilt Sockets; with no sockets it leaves the
            // host empty and the port 0.
            networkState.PickRandomSocket();
            CurrentChannelName = config.CurrentChannelName;
            // An exception reading config.User.GuestPass is swallowed, and the finally block still
            // replaces a blank GuestPass with a new random one. It flags the change so the config
            // is written back at the end of the load.
            try
            {
                GuestPass = config.User.GuestPass;
            }
            catch
            { }
            finally
            {
                if (string.IsNullOrWhiteSpace(GuestPass))
                {
                    GuestPass = GenerateRandomPassword();
                    guestPassCreated = true;
                }
            }
            DefaultAwayMessage = config.User.DefaultAwayMessage;
            messageStyle.SetFontFamily(config.User.MyMessageFormat.FontFamily);
            messageStyle.SetColor(config.User.MyMessageFormat.Color);
            messageStyle.Bold = config.User.MyMessageFormat.Bold;
            messageStyle.Italic = config.User.MyMessageFormat.Italic;
            messageStyle.FontSize = config.ChatOptions.DisplaySettings.FontSize;
            messageStyle.AutoTruncate = config.ChatOptions.DisplaySettings.AutoTruncate;
            messageStyle.CPMaxMessages = config.ChatOptions.DisplaySettings.CPMaxMessages;
            messageStyle.AntialiasCPText = config.ChatOptions.DisplaySettings.AntialiasCPText;
            messageStyle.EmotsOff = config.ChatOptions.DisplaySettings.EmotsOff;
            messageStyle.CPTextFormattingOff = config.ChatOptions.DisplaySettings.CPTextFormattingOff;
            messageStyle.NewWhispsOff = config.ChatOptions.DisplaySettings.NewWhispsOff;
            messageStyle.TimestampOn = config.ChatOptions.DisplaySettings.TimestampOn;
            messageStyle.CPHyperlinksOff = config.ChatOptions.DisplaySettings.CPHyperlinksOff;
            messageStyle.InvitesOff = config.ChatOptions.DisplaySettings.InvitesOff;
            messageStyle.ShowJoins = config.ChatOptions.EventNotifications.ShowJoins;
            messageStyle.PlaySoundOnJoin = config.ChatOptions.EventNotifications.PlaySoundOnJoin;
            messageStyle.ShowAwayAndUserStatusChanges = config.ChatOptions.EventNotifications.ShowAwayAndUserStatusChanges;
            messageStyle.PlaySoundOnKick = config.ChatOptions.EventNotifications.PlaySoundOnKick;
            messageStyle.ShowDepartures = config.ChatOptions.EventNotifications.ShowDepartures;
            messageStyle.PlaySoundOnTaggedUser = config.ChatOptions.EventNotifications.PlaySoundOnTaggedUser;
            messageStyle.PlaySoundOnInvite = config.ChatOptions.EventNotifications.PlaySoundOnInvite;
            messageStyle.PlaySoundOnNewWhisp = config.ChatOptions.EventNotifications.PlaySoundOnNewWhisp;
            // Recent channels are loaded last, after the rest of the config has been applied.
            LoadRecentChannels();
        }
        RefreshMessageStyle();
        // Saves only when a guest pass was generated, so the same pass is reused on later runs.
        if (guestPassCreated)
            SaveConfiguration();
        return true;
    }

    /// <summary>
    /// Re-reads the config file and overwrites only the user and chat option fields from current
    /// state. Everything else, such as CurrentNetwork and CurrentChannelName, keeps the values the
    /// file already held. The write is skipped when the path is blank, write errors are swallowed,
    /// and the method returns true in every case that does not throw.
    /// </summary>
    public static bool SaveConfiguration()
    {
        var serverInfo = ConfigStorage.Load<ConfigModel>((string)ConfigFile, true);
        serverInfo.User.GuestPass = GuestPass;
        serverInfo.User.DefaultAwayMessage = DefaultAwayMessage;
        serverInfo.User.MyMessageFormat.FontFamily = messageStyle.GetFontFamily();
        serverInfo.User.MyMessageFormat.Color = messageStyle.GetColor();
        serverInfo.User.MyMessageFormat.Bold = messageStyle.Bold;
        serverInfo.User.MyMessageFormat.Italic = messageStyle.Italic;

        serverInfo.ChatOptions.DisplaySettings.FontSize = messageStyle.FontSize;
        serverInfo.ChatOptions.DisplaySettings.AutoTruncate = messageStyle.AutoTruncate;
        serverInfo.ChatOptions.DisplaySettings.CPMaxMessages = messageStyle.CPMaxMessages;
        serverInfo.ChatOptions.DisplaySettings.AntialiasCPText = messageStyle.AntialiasCPText;
        serverInfo.ChatOptions.DisplaySettings.EmotsOff = messageStyle.EmotsOff;
        serverInfo.ChatOptions.DisplaySettings.CPTextFormattingOff = messageStyle.CPTextFormattingOff;
        serverInfo.ChatOptions.DisplaySettings.NewWhispsOff = messageStyle.NewWhispsOff;
        serverInfo.ChatOptions.DisplaySettings.TimestampOn = messageStyle.TimestampOn;
        serverInfo.ChatOptions.DisplaySettings.CPHyperlinksOff = messageStyle.CPHyperlinksOff;
        serverInfo.ChatOptions.DisplaySettings.InvitesOff = messageStyle.InvitesOff;
        serverInfo.ChatOptions.EventNotifications.ShowJoins = messageStyle.ShowJoins;
        serverInfo.ChatOptions.EventNotifications.PlaySoundOnJoin = messageStyle.PlaySoundOnJoin;
        serverInfo.ChatOptions.EventNotifications.ShowAwayAndUserStatusChanges = messageStyle.ShowAwayAndUserStatusChanges;
        serverInfo.ChatOptions.EventNotifications.PlaySoundOnKick = messageStyle.PlaySoundOnKick;
        serverInfo.ChatOptions.EventNotifications.ShowDepartures = messageStyle.ShowDepartures;
        serverInfo.ChatOptions.EventNotifications.PlaySoundOnTaggedUser = messageStyle.PlaySoundOnTaggedUser;
        serverInfo.ChatOptions.EventNotifications.PlaySoundOnInvite = messageStyle.PlaySoundOnInvite;
        serverInfo.ChatOptions.EventNotifications.PlaySoundOnNewWhisp = messageStyle.PlaySoundOnNewWhisp;

        try
        {
            if (!string.IsNullOrWhiteSpace((string)ConfigFile))
                System.IO.File.WriteAllText((string)ConfigFile, JsonConvert.SerializeObject(serverInfo, Formatting.Indented));
        }
        catch
        { }
        return true;
    }

    /// <summary>
    /// A null model returns before clearing, so the in-memory list is kept when nothing was loaded.
    /// Otherwise the list is cleared and refilled in file order.
    /// </summary>
    public static void LoadRecentChannels()
    {
        RecentChannelsModel recentChannelsModel = ConfigStorage.Load<RecentChannelsModel>((string)RecentChannelsFile, false);
        if (recentChannelsModel == null)
            return;

        GetRecentChannels().ClearHash();
        if (recentChannelsModel != null)
        {
            foreach (RecentChannel recentChannel in recentChannelsModel.RecentChannels)
            {
                GetRecentChannels().AddToRecentlyCreatedChannelsList(recentChannel.Timestamp, recentChannel.ChannelName);
            }
        }
    }

    public static string ResolveDataPath(string fileName)
    {
        return ResolveFilePath(fileName, true);
    }

    /// <summary>
    /// When checkAccess is true and full file access to the name is granted, the name is returned
    /// unchanged. Otherwise the file name is placed in a subfolder of CommonApplicationData, which
    /// is created first if it does not exist.
    /// </summary>
    public static string ResolveFilePath(string fileName, bool checkAccess)
    {
        if (checkAccess && IsPathTrusted(fileName))
            return fileName;

        string folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), StringResolver.LookupString(-2025522569));
        if (!System.IO.Directory.Exists(folder))
        {
            System.IO.Directory.CreateDirectory(folder);
        }
        string filespec = System.IO.Path.Combine(folder, fileName);
        MessageBox.Show(filespec);
        return filespec;
    }

    /// <summary>
    /// Calls InitializeDataFolder first whenever no writable folder has been found yet, so the path
    /// always uses the folder picked by that call.
    /// </summary>
    public static string GetDataFilePath(string fileName)
    {
        if (!HasWritableFolder)
            InitializeDataFolder();
        return System.IO.Path.Combine(DataFolder, fileName);
    }

    /// <summary>
    /// First tries the executable's folder by test-writing the config file name there. If that
    /// fails it uses a subfolder of ApplicationData, creating it when needed. HasWritableFolder is
    /// set only when a test write succeeds. An existing but unwritable folder shows an error and
    /// leaves the paths as they are. A folder that cannot be created shows the same error and nulls
    /// ConfigFile and ServersFile.
    /// </summary>
    private static void InitializeDataFolder()
    {
        bool folderExists = false;
        DataFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
        if (CanWriteFile(System.IO.Path.Combine(DataFolder, StringResolver.LookupString(-2025524190))))
        {
            HasWritableFolder = true;
            return;
        }

        DataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringResolver.LookupString(-2025522569));
        if (System.IO.Directory.Exists(DataFolder))
        {
            folderExists = true;
        }
        else
        {
            try
            {
                System.IO.Directory.CreateDirectory(DataFolder);
            }
            catch
            { }
        }
        // Checked again because a failed CreateDirectory is swallowed above.
        if (System.IO.Directory.Exists(DataFolder))
            folderExists = true;

        if (folderExists)
        {
            if (!CanWriteFile(System.IO.Path.Combine(DataFolder, StringResolver.LookupString(-2025524190))))
            {
                MessageBox.Show(StringResolver.LookupString(-2025522651), StringResolver.LookupString(-2025522446), MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            HasWritableFolder = true;
            return;
        }

        ConfigFile = null;
        ServersFile = null;
        MessageBox.Show(StringResolver.LookupString(-2025522651), StringResolver.LookupString(-2025522446), MessageBoxButton.OK, MessageBoxImage.Hand);
    }

    private static void LoadCredentials()
    {
        credentials.Load((string)CredentialsFile);
    }

    /// <summary>
    /// Opens the file for append when it exists and creates it otherwise, so a test on a new name
    /// leaves a file behind. Only UnauthorizedAccessException yields false; other exceptions, such
    /// as an IOException for a locked file, propagate to the caller after the stream is closed.
    /// </summary>
    public static bool CanWriteFile(String inFileName)
    {
        System.IO.FileStream fs = null;
        bool retVal = true;
        try
        {
            //Used FileMode.Append instead of FileMode.Create so an existing File content is not wiped.
            if (System.IO.File.Exists(inFileName))
            {
                fs = new System.IO.FileStream(inFileName, System.IO.FileMode.Append);
            }
            else
                fs = new System.IO.FileStream(inFileName, System.IO.FileMode.Create);
            var writer = new System.IO.StreamWriter(fs);
            writer.WriteLine(string.Empty);
        }
        catch (UnauthorizedAccessException)
        {
            retVal = false;
        }
        finally
        {
            if (fs != null)
            {
                try
                {
                    fs.Close();
                }
                catch
                { }
            }
        }
        return retVal;
    }

    /// <summary>
    /// GetFullPath runs outside the try, so an invalid path throws to the caller. A refused demand
    /// for all file access yields false.
    /// </summary>
    public static bool IsPathTrusted(string path)
    {
        bool retVal = true;
        string fullPath = System.IO.Path.GetFullPath(path);
        System.Security.Permissions.FileIOPermission p = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.AllAccess, fullPath);
        try
        {
            p.Demand();
        }
        catch
        {
            retVal = false;
        }
        return retVal;
    }

    /// <summary>
    /// Walks the recent-channel list through its GetFirst, HasMoreElements and GetNextElement
    /// cursor and uses the current time for entries with no timestamp. The JSON goes through
    /// ResolveDataPath, the write is skipped for a blank path, and write errors are swallowed.
    /// </summary>
    public static void SaveRecentChannels()
    {
        RecentChannelsModel recentChannelsModel = new RecentChannelsModel();
        GetRecentChannels().GetFirst();

        while (GetRecentChannels().HasMoreElements())
        {
            RecentChannel _RecentChannel = new RecentChannel();
            _RecentChannel.ChannelName = GetRecentChannels().GetNextElement();
            _RecentChannel.Timestamp = (GetRecentChannels().GetNextTimeStamp() != null) ? (DateTime)GetRecentChannels().GetNextTimeStamp() : DateTime.Now;
            recentChannelsModel.RecentChannels.Add(_RecentChannel);
        }

        try
        {
            if (!string.IsNullOrWhiteSpace((string)RecentChannelsFile))
                System.IO.File.WriteAllText(ResolveDataPath((string)RecentChannelsFile), JsonConvert.SerializeObject(recentChannelsModel, Formatting.Indented));
        }
        catch
        { }
    }

    public static NetworkState GetNetworkState()
    {
        return networkState;
    }

    /// <summary>
    /// Returns the input unchanged when it or the search text is empty, or when the search text is
    /// longer than the input. Case-sensitive mode delegates to string.Replace. Otherwise it scans
    /// left to right: a case-insensitive match appends the replacement and skips past the match,
    /// and any other position copies one character. For example ("aBcab", "ab", "X") gives "X" at
    /// 0, copies 'c', gives "X" at 3, and returns "XcX".
    /// </summary>
    public static string ReplaceText(string data1, string data2, string data3, bool WantCaseSensitiveSearch)
    {
        int lvCurrentStringLength1 = data1.Length;
        int lvCurrentStringLength2 = data2.Length;

        if ((lvCurrentStringLength1 == 0) || (lvCurrentStringLength2 == 0) ||
            (lvCurrentStringLength2 > lvCurrentStringLength1))
            return data1;

        // Case-sensitive mode uses the exact match of Replace; otherwise Compare ignores case.
        if (WantCaseSensitiveSearch)
            return data1.Replace(data2, data3);

        StringBuilder lvSB = new StringBuilder(lvCurrentStringLength1);
        int lvCurrentIndex = 0;

        while (lvCurrentIndex + lvCurrentStringLength2 <= lvCurrentStringLength1)
        {
            if (string.Compare(data1, lvCurrentIndex, data2, 0, lvCurrentStringLength2, !WantCaseSensitiveSearch) == 0)
            {
                lvSB.Append(data3);
                lvCurrentIndex += lvCurrentStringLength2;
            }
            else
                lvSB.Append(data1, lvCurrentIndex++, 1);
        }

        // The loop stops once fewer characters than the search length remain, and those trailing
        // characters are copied here.
        lvSB.Append(data1, lvCurrentIndex, lvCurrentStringLength1 - lvCurrentIndex); // Append the rest of the data
        return lvSB.ToString();
    }

    /// <summary>
    /// Follows the same rules as ReplaceText but changes the builder in place. On the
    /// case-insensitive path the inspected prefix is replaced by the rebuilt text, and the
    /// uninspected tail, which is shorter than the search text, stays where it is. For example
    /// "xABy" with ("ab", "-") builds "x-", stops at index 3, removes "xAB" and inserts "x-" to
    /// give "x-y". When nothing matched, the builder is left untouched.
    /// </summary>
    public static void ReplaceInBuilder(StringBuilder data1, string data2, string data3, bool WantCaseSensitiveSearch)
    {
        int lvCurrentStringLength1 = data1.Length;
        int lvCurrentStringLength2 = data2.Length;

        if ((lvCurrentStringLength1 == 0) || (lvCurrentStringLength2 == 0) ||
            (lvCurrentStringLength2 > lvCurrentStringLength1))
            return;

        // As in ReplaceText: case-sensitive mode uses the exact, in-place Replace.
        if (WantCaseSensitiveSearch)
        {
            data1.Replace(data2, data3); // Framework does the work
            return;
        }

        StringBuilder lvSB = new StringBuilder(lvCurrentStringLength1);

        int lvCurrentIndex = 0; // The index in Buffer
        bool lvReplacementMade = false;

        string lvTempData1 = data1.ToString(); // Otherwise the whole string is evaluated for every append

        while (lvCurrentIndex + lvCurrentStringLength2 <= lvCurrentStringLength1)
        {
            if (string.Compare(lvTempData1, lvCurrentIndex, data2, 0, lvCurrentStringLength2, !WantCaseSensitiveSearch) == 0)
            {
                if (!lvReplacementMade)
                    lvReplacementMade = true;

                lvSB.Append(data3);
                lvCurrentIndex += lvCurrentStringLength2;
            }
            else
                lvSB.Append(data1.ToString(), lvCurrentIndex++, 1);
        }

        if (lvReplacementMade)
        {
            data1.Remove(0, lvCurrentIndex); // Remove all inspected characters
            data1.Insert(0, lvSB); // Add the replaced data
            return;
        }
    }

    /// <summary>
    /// Encodes the text as Windows-1252 bytes and decodes those bytes as UTF-8, so text whose UTF-8
    /// bytes were read as 1252 is restored; for example "Ã©" (bytes C3 A9) becomes "é".
    /// Utf8ToCp1252 does the reverse.
    /// </summary>
    public static string Cp1252ToUtf8(string notConvertedValue)
    {
        byte[] byteValue = System.Text.Encoding.GetEncoding(1252).GetBytes(notConvertedValue);
        return System.Text.Encoding.UTF8.GetString(byteValue);
    }

    public static string Utf8ToCp1252(string notConvertedValue)
    {
        byte[] byteValue = System.Text.Encoding.UTF8.GetBytes(notConvertedValue);
        return System.Text.Encoding.GetEncoding(1252).GetString(byteValue);
    }

    public static void OpenUrl(string url)
    {
        // UseShellExecute lets the system's default handler open the URL.
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
    }

    /// <summary>
    /// The last parameter is passed to string.Join as an element count, not an end index. JoinFrom
    /// uses this to join everything from start onward: with five elements and start 2 it passes a
    /// count of 3, joining elements 2 to 4.
    /// </summary>
    public static string JoinRange(string[] args, string s, int start, int end)
    {
        return string.Join(s, args, start, end);
    }

    public static string JoinFrom(string[] args, string s, int start)
    {
        return JoinRange(args, s, start, args.Length - start);
    }

    /// <summary>
    /// Returns true when parsing fails, in which case result is 0; IsNotInteger discards the value,
    /// so "12a" gives true.
    /// </summary>
    public static bool TryParseFailed(string value, out int result)
    {
        return !int.TryParse(value, out result);
    }

    public static bool IsNotInteger(string value)
    {
        int result;
        return TryParseFailed(value, out result);

    }

    private sealed partial class ServerLoadContext
    {
        /// <summary>
        /// Carries the target model, the bundled model and the save flag between LoadBundledServers
        /// and ImportNetwork.
        /// </summary>
        public IRCmServersModel Target;
        public IRCmServersModel Loaded;
        public bool ShouldPersist;
    }
}
