/*
 * Per-user settings; the message format starts as a new instance, both strings as null.
 */
using System;

namespace sabertooth.Models
{
[Serializable]
public sealed class ConfigUserModel
{
	public MessageFormat MyMessageFormat { get; set; } = new MessageFormat();

	public string GuestPass { get; set; }

	public string DefaultAwayMessage { get; set; }
}
}
