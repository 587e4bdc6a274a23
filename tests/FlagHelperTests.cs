using Xunit;

public class FlagHelperTests
{
    private static ChatMessage Member(string nick, int flags)
    {
        ChatMessage entry = new ChatMessage();
        entry.Nick = nick;
        entry.Flags = flags;
        // Level is filled from the flags so code that reads Level sees a consistent member.
        entry.Level = FlagHelper.GetItemFlagLevel(entry);
        return entry;
    }

    /// <summary>
    /// Only the highest bit counts: 8 is level 1, 16 is 2, 32 is 3, 64 is 4, 128 is 5, so 24 gives
    /// 2 and 64|8 gives 4.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]
    [InlineData(8, 1)]
    [InlineData(24, 2)]
    [InlineData(32, 3)]
    [InlineData(64 | 8, 4)]
    [InlineData(128 | 16, 5)]
    public void LevelIsThatOfTheHighestFlag(int flags, int level)
    {
        Assert.Equal(level, FlagHelper.GetItemFlagLevel(Member("nick", flags)));
    }

    [Fact]
    public void ShownNameSwapsTheGuestPrefixAndAddsOnlyTheHighestSuffix()
    {
        // A leading ">" is replaced by a looked-up prefix; other names stay as they are.
        Assert.Equal(StringResolver.LookupString(-2025522495) + "guest", FlagHelper.ToDisplayName(">guest"));
        Assert.Equal("plain", FlagHelper.ToDisplayName("plain"));
        // With 16|8 only one suffix is added, that of the highest flag.
        Assert.Equal(StringResolver.LookupString(-2025522495) + "guest" + StringResolver.LookupString(-2025522546),
            FlagHelper.BuildItemName(Member(">guest", 16 | 8)));
        Assert.Equal("owner" + StringResolver.LookupString(-2025522468), FlagHelper.BuildItemName(Member("owner", 128 | 64 | 32)));
        Assert.Equal("nobody", FlagHelper.BuildItemName(Member("nobody", 0)));
    }

    [Fact]
    public void StateTextFollowsAwayLevelChannelAndPictureKind()
    {
        ChatSession open = new ChatSession();
        ChatSession locked = new ChatSession { IsLocked = true };
        ChatSession hidden = new ChatSession { IsHidden = true };

        // Being away outweighs the operator text.
        ChatMessage awayOperator = Member("op", 16);
        awayOperator.IsAway = true;
        Assert.Equal(StringResolver.LookupString(-2025522324), FlagHelper.GetItemStateText(awayOperator, open));
        Assert.Equal(StringResolver.LookupString(-2025522428), FlagHelper.GetItemStateText(Member("op", 16), open));

        ChatMessage plain = Member("plain", 0);
        Assert.Equal(StringResolver.LookupString(-2025522248), FlagHelper.GetItemStateText(plain, locked));
        Assert.Equal(StringResolver.LookupString(-2025522248), FlagHelper.GetItemStateText(plain, hidden));
        plain.HasVoice = true;
        Assert.Equal(StringResolver.LookupString(-2025523094), FlagHelper.GetItemStateText(plain, locked));

        // Picture kind 6 has its own text; 7 falls back to the voice text.
        plain.PictureKind = 6;
        Assert.Equal(StringResolver.LookupString(-2025522901), FlagHelper.GetItemStateText(plain, open));
        plain.PictureKind = 7;
        Assert.Equal(StringResolver.LookupString(-2025523094), FlagHelper.GetItemStateText(plain, open));
    }
}
