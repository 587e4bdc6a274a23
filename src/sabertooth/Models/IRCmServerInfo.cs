/*
 * One network's details; its socket address list starts empty, not null, beside name, rate,
 * profile URL and operator flag.
 */
using System;
using System.Collections.Generic;

namespace sabertooth.Models
{
[Serializable]
public sealed class IRCmServerInfo
{
	public List<SocketAddrInfo> SocketAddr { get; set; } = new List<SocketAddrInfo>();

	public string NetworkServerName { get; set; }

	public int IRCMessagesPerSec { get; set; }

	public string ProfileBaseURL { get; set; }

	public bool IsOper { get; set; }
}
}
