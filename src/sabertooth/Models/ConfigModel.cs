/*
 * Top-level configuration; user and chat options start as new objects, network and channel names
 * as null.
 */
using System;

namespace sabertooth.Models
{
[Serializable]
public sealed class ConfigModel
{
	public ConfigUserModel User { get; set; } = new ConfigUserModel();

	public string CurrentNetwork { get; set; }

	public string CurrentChannelName { get; set; }

	public ChatOptionsModel ChatOptions { get; set; } = new ChatOptionsModel();
}
}
