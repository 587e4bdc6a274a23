/// <summary>
/// Connection events the router reports through its Notifier.
/// </summary>
public enum ChatEntry
{
	ClientIpOnOffline,
	IrcConnected,
	IrcDisconnected
}
