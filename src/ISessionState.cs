/// <summary>
/// Reports whether a session is active, exposes its state, and resets it.
/// </summary>
internal interface ISessionState
{
	bool IsActive();

	object GetState();

	void Reset();
}
