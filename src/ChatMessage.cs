/// <summary>
/// One channel member. kn is the nick as the server gives it (a leading '>' marks a guest); the
/// other values are derived from it and from the flags by FlagHelper.
/// </summary>
public sealed class ChatMessage
{
    public string GID;

    public string kn;

    /// <summary>Shown name, from FlagHelper.ToDisplayName.</summary>
    public string km;

    /// <summary>Flag bits: 8 h, 16 o, 32 q, 64 Q, 128 top.</summary>
    public int kr;

    /// <summary>Level of the highest flag, from FlagHelper.GetItemFlagLevel.</summary>
    public int ks;

    /// <summary>Picture kind, 0 to 6.</summary>
    public int kt;

    public bool ku;

    public bool kv;

    public string kw;

    public bool kx;

    public bool ky;

    /// <summary>State picture URI, from FlagHelper.GetItemStateText.</summary>
    public string l1lilliIililI;

    /// <summary>Shown name with the suffix of the highest flag, from FlagHelper.BuildItemName.</summary>
    public string l11iIIlIi1iI1;
}
