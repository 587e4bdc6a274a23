namespace AccountSelector
{
/// <summary>
/// What ChatView.ToInline leaves out when it turns a message's text into an Inline.
/// </summary>
public sealed class RenderOptions
{
	public bool TextFormattingOff;

	public bool HyperlinksOff;
}
}
