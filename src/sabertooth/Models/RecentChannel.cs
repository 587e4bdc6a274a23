/*
 * Pairs a channel name with a timestamp for the recent-channels list.
 */
using System;

namespace sabertooth.Models
{
[Serializable]
public sealed class RecentChannel
{
	public string ChannelName { get; set; }

	public DateTime Timestamp { get; set; }
}
}
