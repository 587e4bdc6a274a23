using System;

namespace sabertooth.Models
{
/// <summary>
/// A fresh profile starts at font size 12 and a limit of 500 messages, every flag false.
/// </summary>
[Serializable]
public sealed class DisplaySettingsModel
{
	public double FontSize { get; set; } = 12;

	public bool AutoTruncate { get; set; }

	public int CPMaxMessages { get; set; } = 500;

	public bool AntialiasCPText { get; set; }

	public bool EmotsOff { get; set; }

	public bool CPTextFormattingOff { get; set; }

	public bool NewWhispsOff { get; set; }

	public bool TimestampOn { get; set; }

	public bool CPHyperlinksOff { get; set; }

	public bool InvitesOff { get; set; }
}
}
