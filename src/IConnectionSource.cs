/// <summary>
/// Exposes a single method that hands back a session state object.
/// </summary>
internal interface IConnectionSource
{
	ISessionState GetSession();
}
