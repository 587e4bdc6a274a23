using System;

namespace sabertooth.Models
{
/// <summary>
/// All values start at their type defaults: zero font size and message limit, every flag false.
/// </summary>
[Serializable]
public sealed class DisplaySettingsModel
{
	public double FontSize { get; set; }

	public bool AutoTruncate { get; set; }

	public int CPMaxMessages { get; set; }

	public bool AntialiasCPText { get; set; }

	public bool EmotsOff { get; set; }

	public bool CPTextFormattingOff { get; set; }

	public bool NewWhispsOff { get; set; }

	public bool TimestampOn { get; set; }

	public bool CPHyperlinksOff { get; set; }

	public bool InvitesOff { get; set; }
}
}
