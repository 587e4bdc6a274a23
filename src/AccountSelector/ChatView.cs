using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AccountSelector
{
    /// <summary>
    /// The channel log of MainWindow2 and the conversation log of each ChatPanel. Callers may run
    /// on any thread: every line is built on the control's dispatcher.
    /// </summary>
    public sealed class ChatView : UserControl
    {
        /// <summary>
        /// Bold, colour and reset change the style. The other three codes only split the text and
        /// are dropped, so the style in force carries on.
        /// </summary>
        private const string Codes = "\u0002\u0003\u000F\u0016\u001D\u001F";
        private static readonly Regex ColourCode = new Regex(@"\G([0-9]{1,2})(?:,([0-9]{1,2}))?");
        /// <summary>
        /// A link runs to the next whitespace, so punctuation right after an address becomes part
        /// of it.
        /// </summary>
        private static readonly Regex Links = new Regex(@"\b(?:https?://|www\.)\S+", RegexOptions.IgnoreCase);
        /// <summary>mIRC's colours 0 to 15.</summary>
        private static readonly Brush[] Palette =
        {
            Brushes.White, Brushes.Black, Brushes.Navy, Brushes.Green, Brushes.Red, Brushes.Maroon, Brushes.Purple, Brushes.Orange,
            Brushes.Yellow, Brushes.Lime, Brushes.Teal, Brushes.Cyan, Brushes.Blue, Brushes.Magenta, Brushes.Gray, Brushes.LightGray
        };
        public ChatSession session;
        public MainWindow2 statusSink;
        /// <summary>
        /// When false, new lines are added without scrolling the log to the end.
        /// </summary>
        public bool isLive = true;
        private RichTextBox log = new RichTextBox();

        public ChatView()
        {
            this.log.IsReadOnly = true;
            // Without this, hyperlinks inside a read-only RichTextBox cannot be clicked.
            this.log.IsDocumentEnabled = true;
            this.log.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // A new RichTextBox holds one empty paragraph. Clearing it keeps the log free of a
            // blank first line, and keeps it out of the block count used for truncation.
            this.log.Document.Blocks.Clear();
            this.Content = this.log;
        }
        public void PostCommand(string text)
        {
            this.Add(null, text, Brushes.DarkRed);
        }
        public void HandleSystemCommand(string text)
        {
            this.Add(null, text, Brushes.Gray);
        }
        public void AddRawText(string text)
        {
            this.Add(null, text, Brushes.Black);
        }
        public void ClearLog()
        {
            this.Dispatcher.Invoke(new Action(() => this.log.Document.Blocks.Clear()));
        }
        public int GetSelectedLength()
        {
            // The caller waits until the dispatcher's thread has read the selection.
            return this.Dispatcher.Invoke(new Func<int>(() => this.log.Selection.Text.Length));
        }
        /// <summary>A font size of 4 or less is left alone, as MainWindow2.ApplyFontSize does for the list.</summary>
        public void ApplyViewSettings()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ChatSettings style = AppRuntime.GetMessageStyle();
                if (style.FontSize > 4d)
                {
                    this.log.FontSize = style.FontSize;
                }
                // With antialiasing off, the log text is drawn aliased.
                TextOptions.SetTextRenderingMode(this.log, style.AntialiasCPText ? TextRenderingMode.Auto : TextRenderingMode.Aliased);
            }));
        }
        /// <summary>
        /// Bold and colour codes become styled spans, the other codes are dropped, and web addresses
        /// become links; runs on the dispatcher's thread.
        /// </summary>
        public Inline ToInline(string text, RenderOptions options)
        {
            // Pieces are siblings inside the line, never nested. Each one gets the whole style in
            // force when it starts.
            Span line = new Span();
            Span piece = new Span();
            bool bold = false;
            // -1 means no colour, so the piece takes the paragraph's brush.
            int fore = -1;
            int back = -1;
            int start = 0;
            line.Inlines.Add(piece);
            for (int i = 0; i < text.Length; i++)
            {
                if (Codes.IndexOf(text[i]) < 0)
                {
                    continue;
                }
                // The text before the code keeps the style of the piece already open.
                this.AddText(piece, text.Substring(start, i - start), options);
                switch (text[i])
                {
                    case '\u0002':
                        bold = !bold;
                        break;
                    case '\u000F':
                        bold = false;
                        fore = back = -1;
                        break;
                    case '\u0003':
                        Match colour = ColourCode.Match(text, i + 1);
                        // A colour code with no digits clears both colours.
                        fore = colour.Success ? int.Parse(colour.Groups[1].Value) : -1;
                        back = colour.Groups[2].Success ? int.Parse(colour.Groups[2].Value) : (colour.Success ? back : -1);
                        // Skips the digits so they are not shown; the loop's i++ then steps past
                        // the last of them.
                        i += colour.Length;
                        break;
                }
                start = i + 1;
                piece = new Span();
                line.Inlines.Add(piece);
                // With formatting off, the codes are still removed but every piece stays unstyled.
                if (!options.TextFormattingOff)
                {
                    piece.FontWeight = bold ? FontWeights.Bold : FontWeights.Normal;
                    // Numbers 16 to 99 match the pattern but have no palette entry, so the piece
                    // keeps the paragraph's brush.
                    if (fore >= 0 && fore < 16)
                    {
                        piece.Foreground = Palette[fore];
                    }
                    if (back >= 0 && back < 16)
                    {
                        piece.Background = Palette[back];
                    }
                }
            }
            // Adds the text after the last code, or the whole text when there is no code.
            this.AddText(piece, text.Substring(start), options);
            return line;
        }
        public void AddMessageWithSpan(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, text, Brushes.Navy);
        }
        public void ShowChatMessage(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, text, Brushes.Navy);
        }
        public void AddEmoteLine(ChatMessage entry, string text)
        {
            this.Add("* " + entry.DisplayName, text, Brushes.Purple);
        }
        public void AddMentionMessage(string text, ChatMessage entry)
        {
            this.Add(entry.DisplayName, text, Brushes.Black);
        }
        public void AddPlainMessage(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, text, Brushes.Black);
        }
        public void PostPlainMessage(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, text, Brushes.Black);
            this.Alert(text);
        }
        public void PostDeparture(ChatMessage entry, string actor, string reason, ItemActionKind kind)
        {
            // A kick is always posted. Parts and quits are posted only when ShowDepartures is on.
            if (kind == ItemActionKind.Kick)
            {
                this.Kick(actor, entry.DisplayName, reason);
            }
            else if (AppRuntime.GetMessageStyle().ShowDepartures)
            {
                this.Add(entry.DisplayName, (kind == ItemActionKind.Quit ? "QUIT " : "PART ") + reason, Brushes.Green);
            }
        }
        /// <summary>The own account kicked, the only kind posted here.</summary>
        public void PostOwnKick(string actor, string reason, ItemActionKind kind)
        {
            this.Kick(actor, this.session.Account.DisplayName, reason);
        }
        public void PostNicknameLine(ChatMessage entry, string value, bool changed)
        {
            // An unchanged value is logged with no name in front of it.
            this.Add(changed ? entry.DisplayName : null, "PROP " + value, Brushes.Green);
        }
        public void PostChannelLine(ChatMessage entry, string value, bool changed)
        {
            this.Add(changed ? entry.DisplayName : null, "TOPIC " + value, Brushes.Green);
        }
        public void PostAwayLine(ChatMessage entry, string value)
        {
            this.Add(entry.DisplayName, "PROP " + value, Brushes.Green);
        }
        public void PostInfoLine(string source, string text)
        {
            this.Add(source, text, Brushes.Gray);
        }
        /// <summary>The notice that starts a flood ends in "...": the ones after it are dropped.</summary>
        public void PostServerNotice(string source, string text, bool flooding)
        {
            this.Add(source, "NOTICE " + text + (flooding ? " ..." : string.Empty), Brushes.Gray);
        }
        /// <summary>A CTCP in a channel message; the text keeps the space after the CTCP word.</summary>
        public void PostCtcpLine(ChatMessage entry, string text)
        {
            // The alert gets the untrimmed text.
            this.Add("* " + entry.DisplayName, text.TrimStart(), Brushes.Purple);
            this.Alert(text);
        }
        /// <summary>A member's TOPIC.</summary>
        public void PostTopicChange(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, "TOPIC " + text, Brushes.Green);
        }
        /// <summary>A member's notice to the channel; a text after a bold tag comes without the tag.</summary>
        public void PostChannelNotice(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, "NOTICE " + text, Brushes.Maroon);
            this.Alert(text);
        }
        /// <summary>A notice to the own nick; entry is null when the sender is not a listed member.</summary>
        public void PostPrivateNotice(ChatMessage entry, string text)
        {
            // With no entry, the line has no name column.
            this.Add(entry == null ? null : entry.DisplayName, "NOTICE " + text, Brushes.Maroon);
            this.Alert(text);
        }
        public void PostEmoteLine(ChatMessage entry, string text)
        {
            this.Add("* " + entry.DisplayName, text, Brushes.Purple);
            this.Alert(text);
        }
        public void PostMotdLine(string text)
        {
            this.Add(null, text, Brushes.Gray);
        }
        /// <summary>name is the old nick; the entry already carries the new one.</summary>
        public void PostNickChange(string name, ChatMessage entry)
        {
            this.Add(FlagHelper.ToDisplayName(name), "NICK " + entry.DisplayName, Brushes.Green);
        }
        /// <summary>A member's away message, when going away (away) or in the away reply.</summary>
        public void PostAwayMessage(ChatMessage entry, string message, bool away)
        {
            this.Add(entry.DisplayName, "AWAY :" + message, Brushes.Gray);
        }
        /// <summary>A member back: the server's text, or a bare AWAY when there is none.</summary>
        public void PostBack(ChatMessage entry, string text)
        {
            this.Add(entry.DisplayName, string.IsNullOrEmpty(text) ? "AWAY" : text, Brushes.Gray);
        }
        public void PostMemberModes(string source, string text, bool own)
        {
            this.Add(source, "MODE " + text, Brushes.Green);
        }
        public void PostChannelModes(string source, string text)
        {
            this.Add(source, "MODE " + text, Brushes.Green);
        }
        /// <summary>The own join, which completes the login.</summary>
        public void PostOwnJoin()
        {
            this.Add(this.session.Account.DisplayName, "JOIN " + this.session.Label, Brushes.Green);
        }
        /// <summary>Another member's join.</summary>
        public void PostJoin(ChatMessage entry)
        {
            if (AppRuntime.GetMessageStyle().ShowJoins)
            {
                this.Add(entry.DisplayName, "JOIN", Brushes.Green);
            }
            // The join sound plays even when join lines are hidden.
            if (AppRuntime.GetMessageStyle().PlaySoundOnJoin)
            {
                AppRuntime.PlayAlertSound();
            }
        }
        private void Kick(string actor, string name, string reason)
        {
            this.Add(actor, "KICK " + name + " " + reason, Brushes.Red);
            if (AppRuntime.GetMessageStyle().PlaySoundOnKick)
            {
                AppRuntime.PlayAlertSound();
            }
        }
        /// <summary>
        /// A member's text that names the own nick sounds the alert and flashes the main window;
        /// the ChatPanel logs have no session and never alert.
        /// </summary>
        private void Alert(string text)
        {
            // The nick is matched case-insensitively anywhere in the text, so it also alerts when
            // it sits inside a longer word.
            if (this.session != null && AppRuntime.GetMessageStyle().PlaySoundOnTaggedUser && text.IndexOf(this.session.Account.Nick, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                AppRuntime.PlayAlertSound();
                // Reaches the window on the dispatcher's thread, since the caller may be on any
                // thread.
                this.Dispatcher.Invoke(new Action(() => AppRuntime.FlashIfInactive(AppRuntime.GetWindowHandle(this.statusSink), this.statusSink)));
            }
        }
        private void Add(string who, string text, Brush brush)
        {
            // Invoke makes the caller wait until the line is in the log.
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The style is read for each line, so a settings change applies from the next line
                // on.
                ChatSettings style = AppRuntime.GetMessageStyle();
                Paragraph line = new Paragraph();
                line.Margin = new Thickness(0);
                line.Foreground = brush;
                if (style.TimestampOn)
                {
                    // The timestamp is plain text in the paragraph's brush.
                    line.Inlines.Add(AppRuntime.GetCurrentTimestamp() + " ");
                }
                if (who != null)
                {
                    line.Inlines.Add(new Bold(new Run(who + " ")));
                }
                line.Inlines.Add(this.ToInline(text, new RenderOptions { TextFormattingOff = style.CPTextFormattingOff, HyperlinksOff = style.CPHyperlinksOff }));
                BlockCollection blocks = this.log.Document.Blocks;
                blocks.Add(line);
                // Drops the oldest lines until at most CPMaxMessages remain. With 500, the 501st
                // line removes the first.
                while (style.AutoTruncate && blocks.Count > style.CPMaxMessages)
                {
                    blocks.Remove(blocks.FirstBlock);
                }
                if (this.isLive)
                {
                    // A log that is not live keeps its scroll position.
                    this.log.ScrollToEnd();
                }
            }));
        }
        private void AddText(Span piece, string text, RenderOptions options)
        {
            int at = 0;
            if (!options.HyperlinksOff)
            {
                foreach (Match link in Links.Matches(text))
                {
                    // Adds the text between the previous link and this one.
                    piece.Inlines.Add(text.Substring(at, link.Index - at));
                    // A fresh local for each match, so every hyperlink opens its own address.
                    string url = link.Value;
                    Hyperlink hyperlink = new Hyperlink(new Run(url));
                    hyperlink.Click += (sender, e) => AppRuntime.OpenUrl(url);
                    piece.Inlines.Add(hyperlink);
                    at = link.Index + link.Length;
                }
            }
            // Adds the text after the last link; with links off, this is the whole text.
            piece.Inlines.Add(text.Substring(at));
        }
    }
}
