/// <summary>
/// One channel member. Nick is the nick as the server gives it (a leading '>' marks a guest); the
/// other values are derived from it and from the flags by FlagHelper.
/// </summary>
public sealed class ChatMessage
{
    public string GID;

    public string Nick;

    /// <summary>Shown name, from FlagHelper.ToDisplayName.</summary>
    public string DisplayName;

    /// <summary>Flag bits: 8 h, 16 o, 32 q, 64 Q, 128 top.</summary>
    public int Flags;

    /// <summary>Level of the highest flag, from FlagHelper.GetItemFlagLevel.</summary>
    public int Level;

    /// <summary>Picture kind, 0 to 6.</summary>
    public int PictureKind;

    public bool IsFavorite;

    public bool IsAway;

    public string AwayMessage;

    public bool IsIgnored;

    public bool HasVoice;

    /// <summary>State picture URI, from FlagHelper.GetItemStateText.</summary>
    public string StatePicture;

    /// <summary>Shown name with the suffix of the highest flag, from FlagHelper.BuildItemName.</summary>
    public string NameWithLevel;
}
