public static partial class FlagHelper
{
    /// <summary>
    /// Maps a mode letter to a Flags value: v gives -1, which callers treat as voice and not as a
    /// bit, h gives 8, o 16, q 32, Q 64, and any other letter gives 0. No letter here maps to 128.
    /// </summary>
    public static int FlagFromLetter(char letter){
        int intResult=0;
        switch (letter)
        {
            case 'v':
                intResult=-1;
                break;
            case 'h':
                intResult=8;
                break;
            case 'o':
                intResult=16;
                break;
            case 'q':
                intResult=32;
                break;
            case 'Q':
                intResult=64;
                break;
        }
        return intResult;
    }
    /// <summary>
    /// Returns the highest flag set in Flags: 128 gives 5, 64 gives 4, 32 gives 3, 16 gives 2, 8 gives
    /// 1, and anything else gives 0. Example: Flags 24 gives 2.
    /// </summary>
    public static int GetItemFlagLevel(ChatMessage entry)
	{
		int result;
		if ((entry.Flags & 128) == 128)
		{
			result = 5;
		}
		else if ((entry.Flags & 64) == 64)
		{
			result = 4;
		}
		else if ((entry.Flags & 32) == 32)
		{
			result = 3;
		}
		else if ((entry.Flags & 16) == 16)
		{
			result = 2;
		}
		else if ((entry.Flags & 8) == 8)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
    }
    public static string ToDisplayName(string name)
    {
        string strResult;

        // name must be non-empty, since name[0] is read with no length check. A leading '>' is
        // replaced by a looked-up prefix, so ">abc" becomes that prefix followed by "abc"; any
        // other name is returned as it is.
        if (name[0] == '>')
        {
            strResult = StringResolver.LookupString(-2025522495) + name.Substring(1);
        }
        else
        {
            strResult = name;
        }
        return strResult;
    }
    public static string BuildItemName(ChatMessage entry)
	{
		// Does the same '>' swap as ToDisplayName, then appends one looked-up suffix for the
		// highest set bit, tested in the same 128-to-8 order as GetItemFlagLevel. Flags 24 gets
		// only the suffix for 16, and Flags 0 gets no suffix.
		string text = (entry.Nick[0] == '>') ? (StringResolver.LookupString(-2025522495) + entry.Nick.Substring(1)) : entry.Nick;
		if ((entry.Flags & 128) == 128)
		{
			text += StringResolver.LookupString(-2025522468);
		}
		else if ((entry.Flags & 64) == 64)
		{
			text += StringResolver.LookupString(-2025522515);
		}
		else if ((entry.Flags & 32) == 32)
		{
			text += StringResolver.LookupString(-2025522511);
		}
		else if ((entry.Flags & 16) == 16)
		{
			text += StringResolver.LookupString(-2025522546);
		}
		else if ((entry.Flags & 8) == 8)
		{
			text += StringResolver.LookupString(-2025522532);
		}
		return text;
	}
    public static string GetItemMarker(ChatMessage entry)
    {
        string strResult;

        // IsFavorite is checked first, so an entry with both flags set gets the favorite marker.
        // An entry with neither flag gets an empty string.
        if (entry.IsFavorite)
        {
            strResult = StringResolver.LookupString(-2025526367);
        }
        else if (entry.IsIgnored)
        {
            strResult = StringResolver.LookupString(-2025526276);
        }
        else
        {
            strResult = string.Empty;
        }
        return strResult;
    }
    /// <summary>
    /// Picks the status image string. Away wins for any level of 1 or more. Otherwise the level
    /// alone chooses. Only level 0 and levels outside 1 to 5 go on to read the session and
    /// PictureKind.
    /// </summary>
    public static string GetItemStateText(ChatMessage entry, ChatSession session)
	{
		if (entry.IsAway && entry.Level >= 1)
		{
			return StringResolver.LookupString(-2025522324);
		}
		switch (entry.Level)
		{
		case 1:
			return StringResolver.LookupString(-2025522185);
		case 2:
			return StringResolver.LookupString(-2025522428);
		case 3:
			return StringResolver.LookupString(-2025525255);
		case 4:
			return StringResolver.LookupString(-2025522337);
		case 5:
			return StringResolver.LookupString(-2025525434);
		default:
			// While the session is locked or hidden, such an entry without voice gets its own
			// image. This test comes before the away and PictureKind tests.
			if (session.IsLocked || session.IsHidden)
			{
				if (!entry.HasVoice)
				{
					return StringResolver.LookupString(-2025522248);
				}
			}
			if (entry.IsAway)
			{
				return StringResolver.LookupString(-2025522324);
			}
			switch (entry.PictureKind)
			{
			case 0:
				return StringResolver.LookupString(-2025523094);
			case 1:
				return StringResolver.LookupString(-2025523120);
			case 2:
				return StringResolver.LookupString(-2025523193);
			case 3:
				return StringResolver.LookupString(-2025522994);
			case 4:
				return StringResolver.LookupString(-2025523021);
			case 5:
				return StringResolver.LookupString(-2025522824);
			case 6:
				return StringResolver.LookupString(-2025522901);
			}
			// PictureKind values outside 0 to 6 fall back to the same image as 0.
			return StringResolver.LookupString(-2025523094);
		}
	}
}
