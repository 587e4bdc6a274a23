/// <summary>
/// A private conversation: the channel session it started in and the member it is with.
/// </summary>
public sealed class Session
{
    public ChatSession ChannelSession;

    public ChatMessage Member;
}
