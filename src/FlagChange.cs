/// <summary>
/// One mode change: a sign character, a mode letter and a member name.
/// </summary>
public sealed class FlagChange
{
    public char Operation;

    public char FlagBit;

    public string ItemName = string.Empty;
}
