/// <summary>
/// How a member left the channel.
/// </summary>
public enum ItemActionKind
{
	Leave,
	Quit,
	Kick
}
