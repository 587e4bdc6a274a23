/// <summary>
/// The own message style and the display and notification options, as the settings window and
/// AppRuntime's load and save keep them.
/// </summary>
public sealed class ChatSettings
{
    private string fontFamily;

    private string color;

    public bool Bold;

    public bool Italic;

    /// <summary>Built by AppRuntime.BuildStyleSummary; empty when no style part is set.</summary>
    public string StyleSummary = string.Empty;

    public double FontSize;

    public bool AutoTruncate;

    public int CPMaxMessages;

    public bool AntialiasCPText;

    public bool EmotsOff;

    public bool CPTextFormattingOff;

    public bool NewWhispsOff;

    public bool TimestampOn;

    public bool CPHyperlinksOff;

    public bool InvitesOff;

    public bool ShowJoins;

    public bool PlaySoundOnJoin;

    public bool ShowAwayAndUserStatusChanges;

    public bool PlaySoundOnKick;

    public bool ShowDepartures;

    public bool PlaySoundOnTaggedUser;

    public bool PlaySoundOnInvite;

    public bool PlaySoundOnNewWhisp;

    /// <summary>Turns server notices off.</summary>
    public bool ServerNoticesOff;

    public string GetFontFamily()
    {
        return this.fontFamily;
    }

    public void SetFontFamily(string value)
    {
        this.fontFamily = value;
    }

    public string GetColor()
    {
        return this.color;
    }

    public void SetColor(string value)
    {
        this.color = value;
    }
}
