/// <summary>
/// Lists three chat actions: connect, disconnect, and a version update check.
/// </summary>
public enum ChatAction
{
	IRCwxConnect,
	IRCwxDisconnect,
	AppCheckSTVersionUpdate
}
