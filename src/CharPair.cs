/// <summary>
/// Holds two characters as public, mutable fields of a value type.
/// </summary>
public struct CharPair
{
	public char First;

	public char Second;
}
