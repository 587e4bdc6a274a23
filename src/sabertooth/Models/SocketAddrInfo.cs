/*
 * One endpoint: a host given as domain or IP, and a port.
 */
using System;

namespace sabertooth.Models
{
[Serializable]
public sealed class SocketAddrInfo
{
	public string DomainOrIP { get; set; }

	public int Port { get; set; }
}
}
