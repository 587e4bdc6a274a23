using System;

namespace sabertooth.Models
{
/// <summary>
/// Part of the saved config; every property must survive a save and load.
/// </summary>
[Serializable]
public sealed class MessageFormat
{
	public string FontFamily { get; set; }

	public string Color { get; set; }

	public bool Bold { get; set; }

	public bool Italic { get; set; }
}
}
