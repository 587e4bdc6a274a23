/*
 * A user control that shows incoming chat messages and sends typed input. Each Receive method hops
 * onto the control's dispatcher, sets the status label to the message's display name, and passes
 * the message to ChatView with its own resolved string. Outgoing text goes through the Sink
 * delegate as one formatted line built from the session's channel label, the member's nick and the
 * input box text. The text is then echoed locally, stored in the input history and cleared. Sink
 * and Session are public fields the caller must set, and nothing is sent while Sink is null. Up
 * and Down walk the input history.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AccountSelector
{
    /// <summary>
    /// Interaction logic for LogDisplay.xaml
    /// </summary>
    public sealed partial class ChatPanel : UserControl
    {
        /// <summary>
        /// Receives each outgoing formatted line; while it is null, SendInput and PostButton_Click
        /// do nothing at all, not even clear the input box.
        /// </summary>
        public StringHandler Sink;
        public Session Session;
        /// <summary>
        /// Holds past inputs for Up/Down recall; it is created in the constructor, so it exists
        /// before any key handler can run.
        /// </summary>
        InputHistory history;
        /// <summary>
        /// Set after the first send so the hosting tab's Tag is set to true only once for this
        /// panel.
        /// </summary>
        bool tabMarked;

        #region Dependency Property/Events

        /// <summary>
        /// Default value is the empty string; every change is copied into StatusLabel by
        /// OnTitleNickChanged.
        /// </summary>
        public static readonly DependencyProperty TitleNickProperty = DependencyProperty.Register(
            StringResolver.LookupString(-2025523269),
            typeof(string), typeof(ChatPanel),
            new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnTitleNickChanged)));


        /// <summary>
        /// The message is copied into a local for the closure, and Dispatcher.Invoke runs it
        /// synchronously on the UI thread, so a caller on another thread blocks until ChatView has
        /// added the message.
        /// </summary>
        public void ReceiveMessage(ChatMessage message)
        {
            ChatMessage received = message;
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    this.StatusLabel.Content = received.DisplayName;
                    this.ChatView.AddMentionMessage(StringResolver.LookupString(-2025523300), received);
                })
            );
        }

        public void ReceiveStatus(ChatMessage message)
        {
            ChatMessage received = message;
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    this.StatusLabel.Content = received.DisplayName;
                    this.ChatView.AddPlainMessage(received, StringResolver.LookupString(-2025523307));
                })
            );
        }

        /// <summary>
        /// Unlike the other Receive methods, this one uses PostPlainMessage rather than
        /// AddPlainMessage.
        /// </summary>
        public void ReceiveError(ChatMessage message)
        {
            ChatMessage received = message;
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    this.StatusLabel.Content = received.DisplayName;
                    this.ChatView.PostPlainMessage(received, StringResolver.LookupString(-2025523306));
                })
            );
        }

        public void ReceiveAppend(ChatMessage message)
        {
            ChatMessage received = message;
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    this.StatusLabel.Content = received.DisplayName;
                    this.ChatView.AddPlainMessage(received, StringResolver.LookupString(-2025523313));
                })
            );
        }

        public void ReceiveRemove(ChatMessage message)
        {
            ChatMessage received = message;
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    this.StatusLabel.Content = received.DisplayName;
                    this.ChatView.AddPlainMessage(received, StringResolver.LookupString(-2025523312));
                })
            );
        }
      
        public void ReceiveUpdate(ChatMessage message)
        {
            ChatMessage received = message;
            this.Dispatcher.Invoke(
                (Action)(() =>
                {
                    this.StatusLabel.Content = received.DisplayName;
                    this.ChatView.AddPlainMessage(received, StringResolver.LookupString(-2025523315));
                })
            );
        }
        
        /// <summary>
        /// Unlike the Receive methods, this does not go through the dispatcher, so it must be
        /// called on the UI thread.
        /// </summary>
        public void DisplayMessage(string text, ChatMessage message)
        {
            this.StatusLabel.Content = message.DisplayName;
            ChatView.AddMentionMessage(text, message);
        }

        public void AppendReply(ChatMessage message, string text)
        {
            ChatView.AddPlainMessage(message, text);
        }

        public void AppendNotice(ChatMessage message, string text)
        {
            ChatView.PostPlainMessage(message, text);
        }

        private void SendInput()
        {
            if (this.Sink != null)
            {
                // The line sent through Sink uses the raw input text; the style summary below only
                // changes the local echo.
                this.Sink(string.Format(StringResolver.LookupString(-2025523317), 
                    this.Session.ChannelSession.Label,
                    this.Session.Member.Nick,
                    this.InputBox.Text));

                string text;
                // A non-empty style summary is combined with the text for the echo; with an empty
                // summary the plain text is shown.
                if (AppRuntime.GetMessageStyle().StyleSummary.Length > 0)
                    text = string.Format(StringResolver.LookupString(-2025539594), AppRuntime.GetMessageStyle().StyleSummary, this.InputBox.Text);
                else
                    text = this.InputBox.Text;

                this.ChatView.AddMessageWithSpan(this.Session.ChannelSession.Account, text);
                // The raw input is added to history before the box is cleared; reversing these two
                // steps would store an empty string.
                this.history.Add(this.InputBox.Text);
                this.InputBox.Text = string.Empty;
                if (!this.tabMarked)
                {
                    // When Tag holds the hosting TabItem, setting that item's Tag to true flags
                    // the tab after the first send.
                    if (Tag != null)
                        (Tag as TabItem).Tag = true;
                    this.tabMarked = true;
                }
            }
        }

        private static void OnTitleNickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChatPanel)d).StatusLabel.Content = e.NewValue as string;
        }

        public string TitleNick
        {
            get
            {
                return (string) this.GetValue(ChatPanel.TitleNickProperty);
            }
            set
            {
                this.SetValue(ChatPanel.TitleNickProperty, value);
            }
        }

        #endregion Dependency Property

        public ChatPanel()
        {
            this.InitializeComponent();
            this.history = new InputHistory();
        }

        // Local event handlers
        private void InputBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up first tries to step back within a walk already under way; otherwise, if a walk
            // can start, StartWalk gets the unsent text and its result replaces the box text.
            if (e.Key == Key.Up) {
                if (this.history.StepBack()) {
                    this.InputBox.Text = this.history.Current();
                }
                else if (this.history.CanStartWalk()) {
                    this.InputBox.Text = this.history.StartWalk(InputBox.Text);
                }
            }
            else if (e.Key == Key.Down) {
                // Down changes the text only when the walk can step forward; otherwise the box
                // keeps its text.
                if (this.history.StepForward()) {
                    this.InputBox.Text = this.history.Current();
                }
            }
        }

        private void InputBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) {
                this.SendInput();
            }
        }
        
        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            this.SendInput();
        }

        /// <summary>
        /// Follows the same flow as SendInput, but with a different format string, no style prefix,
        /// and ShowChatMessage for the echo.
        /// </summary>
        private void PostButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Sink != null) {
                this.Sink(string.Format(StringResolver.LookupString(-2025523308), this.Session.ChannelSession.Label,
                    this.Session.Member.Nick,
                    this.InputBox.Text));

                this.ChatView.ShowChatMessage(this.Session.ChannelSession.Account, this.InputBox.Text);
                this.history.Add(this.InputBox.Text);
                this.InputBox.Text = string.Empty;
                if (!this.tabMarked) {
                    if (Tag != null) {
                        (Tag as TabItem).Tag = true;
                    }
                    this.tabMarked = true;
                }
            }
        }
    }
}
