using System;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AccountSelector
{
    /// <summary>
    /// The channel log of MainWindow2 and the conversation log of each ChatPanel.
    /// </summary>
    public sealed class ChatView : UserControl
    {
        public ChatSession session;
        public MainWindow2 statusSink;
        public bool isLive = true;

        public void PostCommand(string text) { throw new NotImplementedException(); }
        public void HandleSystemCommand(string text) { throw new NotImplementedException(); }
        public void AddRawText(string text) { throw new NotImplementedException(); }
        public void ClearLog() { throw new NotImplementedException(); }
        public int GetSelectedLength() { throw new NotImplementedException(); }
        public void ApplyViewSettings() { throw new NotImplementedException(); }
        public Inline aha(string text, RenderOptions options) { throw new NotImplementedException(); }
        public void AddMessageWithSpan(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void ShowChatMessage(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void AddEmoteLine(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void AddMentionMessage(string text, ChatMessage entry) { throw new NotImplementedException(); }
        public void AddPlainMessage(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostPlainMessage(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostParticipantTypedLine(ChatMessage entry, string actor, string reason, ItemActionKind kind) { throw new NotImplementedException(); }
        public void PostTypedNotice(string actor, string reason, ItemActionKind kind) { throw new NotImplementedException(); }
        public void PostDescriptionLine(ChatMessage entry, string value, bool changed) { throw new NotImplementedException(); }
        public void PostChannelLine(ChatMessage entry, string value, bool changed) { throw new NotImplementedException(); }
        public void PostAwayLine(ChatMessage entry, string value) { throw new NotImplementedException(); }
        public void PostInfoLine(string source, string text) { throw new NotImplementedException(); }
        public void PostServerNotice(string source, string text, bool flooding) { throw new NotImplementedException(); }
        public void PostChatMessage(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostModeLine(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostNickChangeLine(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostBanLine(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostActionLine(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostEmoteLine(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostTipLine(string text) { throw new NotImplementedException(); }
        public void PostMentionMessage(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void PostParticipantMessage(string name, ChatMessage entry) { throw new NotImplementedException(); }
        public void PostKickLine(ChatMessage entry, string message, bool away) { throw new NotImplementedException(); }
        public void PostPartLine(ChatMessage entry, string message, bool away) { throw new NotImplementedException(); }
        public void PostQuitNotice(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostJoinNotice(ChatMessage entry, string text) { throw new NotImplementedException(); }
        public void PostStatusLine(string source, string text, bool own) { throw new NotImplementedException(); }
        public void PostNoticeLine(string source, string text) { throw new NotImplementedException(); }
        public void PostWelcomeBanner() { throw new NotImplementedException(); }
        public void PostPingLine(ChatMessage entry) { throw new NotImplementedException(); }
    }
}
