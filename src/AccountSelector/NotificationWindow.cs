/*
 * Keeps a newest-first list of notification entries in a WPF window, each either a chat entry with
 * Join and Leave buttons or a red-titled error entry. Join and Leave call back into the owning
 * MainWindow2 (entryLog) with the entry's tag, then drop that entry. Whenever entries are removed,
 * the window hides itself once the panel is empty. Closing only hides the window, so one instance
 * and its entries live on. Entry building touches WPF elements, so callers off the UI thread go
 * through AddEntryOnUiThread.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AccountSelector
{
    /// <summary>
    /// Interaction logic for NotificationWindow.xaml
    /// </summary>
    public sealed partial class NotificationWindow : Window
    {
        /// <summary>
        /// Running number shown in every entry header; chat and error entries share it and it is
        /// never reset, so removed entries leave gaps.
        /// </summary>
        private int entryCount;

        /// <summary>
        /// Must be set before AddEntry runs, since AddEntry reads its chatLog, and before Loaded
        /// for it to become the Owner.
        /// </summary>
        public MainWindow2 entryLog;

        private BrushConverter brushConverter = new BrushConverter();
        /// <summary>
        /// One shared instance, passed to every ToInline call.
        /// </summary>
        private RenderOptions renderOptions = new RenderOptions();

        public NotificationWindow()
        {
            this.InitializeComponent();
        }

        private void HideIfEmpty()
        {
            if (this.entryPanel.Children.Count == 0)
            {
                base.Hide();
            }
        }

        private void JoinButton_Click(object sender, RoutedEventArgs e)
        {
            // CommandParameter holds the entry's own Border, whose Tag carries the tag given to
            // AddEntry.
            Border border = (sender as Button).CommandParameter as Border;
            this.entryLog.JoinChannel(border.Tag as string);
            this.entryPanel.Children.Remove(border);
            this.HideIfEmpty();
        }

        private void LeaveButton_Click(object sender, RoutedEventArgs e)
        {
            Border border = (sender as Button).CommandParameter as Border;
            this.entryLog.LeaveChannel(border.Tag as string);
            this.entryPanel.Children.Remove(border);
            this.HideIfEmpty();
        }

        public void RemoveEntriesByTag(string tag)
        {
            Border border = null;
            // After a removal the next child shifts into slot i, so i is stepped back to recheck
            // it. With tags [a, a, b] and tag a, both a entries go, not only the first.
            for (int i = 0; i < this.entryPanel.Children.Count; i++)
            {
                border = (this.entryPanel.Children[i] as Border);
                // Error entries have no Tag, so a null tag also matches and removes them.
                if (tag == (string)border.Tag)
                {
                    this.entryPanel.Children.Remove(border);
                    i--;
                }
            }
            this.HideIfEmpty();
        }

        public void AddEntryOnUiThread(string tag, ChatMessage message, string text)
        {
            DispatchState state = new DispatchState();
            state.window = this;
            state.message = tag;
            state.entry = message;
            state.content = text;
            // Invoke is synchronous, so the caller waits until Apply finishes on the dispatcher
            // thread.
            this.Dispatcher.Invoke(new Action(state.Apply));
        }

        public void AddEntry(string tag, ChatMessage message, string text)
        {
            Border border;
            border = new Border();
            // Counted before the header is formatted, so the first entry shows 1.
            this.entryCount++;
            Span header;
            var textBlock = new TextBlock();
            border.Tag = tag;
            border.Child = textBlock;
            border.BorderBrush = Brushes.DarkSlateGray;
            border.BorderThickness = new Thickness(1);
            border.Margin = new Thickness(2);
            border.Padding = new Thickness(1);
            header = new Span(new Run(string.Format(StringResolver.LookupString(-2025534518), new object[] { this.entryCount })));
            header.Foreground = (Brush)this.brushConverter.ConvertFromString(StringResolver.LookupString(-2025534503));
            header.Inlines.Add(new Run(message.DisplayName)
            {
                Foreground = (Brush)this.brushConverter.ConvertFromString(StringResolver.LookupString(-2025526632))
            });
            header.Inlines.Add(StringResolver.LookupString(-2025534505));
            var joinButton = new Button();
            // Both buttons carry this Border, which their click handlers remove from the panel.
            joinButton.CommandParameter = border;
            joinButton.Click += new RoutedEventHandler(this.JoinButton_Click);
            joinButton.Height = 17.0;
            joinButton.FontSize = 9.0;
            joinButton.Content = StringResolver.LookupString(-2025534544);
            header.Inlines.Add(joinButton);
            header.Inlines.Add(StringResolver.LookupString(-2025534586));
            var leaveButton = new Button();
            leaveButton.CommandParameter = border;
            leaveButton.Click += new RoutedEventHandler(this.LeaveButton_Click);
            leaveButton.Height = 17.0;
            leaveButton.FontSize = 9.0;
            leaveButton.Content = StringResolver.LookupString(-2025534573);
            header.Inlines.Add(leaveButton);
            header.Inlines.Add(StringResolver.LookupString(-2025535368));
            Span body = new Span();
            Run prefix = new Run(StringResolver.LookupString(-2025535374));
            prefix.Foreground = (Brush)brushConverter.ConvertFromString(StringResolver.LookupString(-2025534503));
            body.Inlines.Add(prefix);
            // The message text is rendered by the owner's chatLog, not added as plain text.
            body.Inlines.Add(this.entryLog.chatLog.ToInline(text, this.renderOptions));
            textBlock.Inlines.Add(header);
            textBlock.Inlines.Add(new LineBreak());
            textBlock.Inlines.Add(body);
            textBlock.FontFamily = new FontFamily(StringResolver.LookupString(-2025544960));
            textBlock.FontSize = 12.0;
            // A missing resource makes the cast yield null, which leaves the block with no
            // background.
            textBlock.Background = (this.Resources[StringResolver.LookupString(-2025535422)] as Brush);
            // Inserting at index 0 keeps the newest entry at the top.
            this.entryPanel.Children.Insert(0, border);
        }

        public void AddErrorEntry(string title, string text)
        {
            TextBlock textBlock = new TextBlock();
            Border border = new Border();
            this.entryCount++;
            border.Child = textBlock;
            border.BorderBrush = Brushes.RoyalBlue;
            border.BorderThickness = new Thickness(1);
            border.Margin = new Thickness(2);
            border.Padding = new Thickness(1);
            Run header = new Run(string.Format(StringResolver.LookupString(-2025535403), new object[] { this.entryCount, title }));
            header.FontWeight = FontWeights.Bold;
            header.Foreground = Brushes.Red;
            textBlock.Inlines.Add(header);
            textBlock.Inlines.Add(new LineBreak());
            textBlock.Inlines.Add(text);
            // Unlike JoinButton_Click and LeaveButton_Click, neither add method shows the window;
            // callers show it.
            this.entryPanel.Children.Insert(0, border);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            base.Hide();
            // Cancelling turns close into hide, so the instance stays usable and keeps its
            // entries.
            e.Cancel = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.entryLog != null)
            {
                // An owned window stays above its owner and is minimized and closed along with it.
                base.Owner = this.entryLog;
            }
        }

        private sealed partial class DispatchState
        {
            /// <summary>
            /// These names don't match their contents: message holds the tag, entry the ChatMessage
            /// and content the text, as filled in by AddEntryOnUiThread.
            /// </summary>
            public string message;

            public ChatMessage entry;

            public string content;

            public NotificationWindow window;
        }
    }
}
