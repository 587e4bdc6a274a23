/// <summary>
/// Connected is the first member, so a default value reads as Connected.
/// </summary>
public enum ConnectionState2
{
	Connected,
	IrcDisconnected
}
