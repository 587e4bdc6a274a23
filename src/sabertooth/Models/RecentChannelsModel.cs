/*
 * Wraps the recent channel list, which starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace sabertooth.Models
{
[Serializable]
public sealed class RecentChannelsModel
{
	public List<RecentChannel> RecentChannels { get; set; } = new List<RecentChannel>();
}
}
