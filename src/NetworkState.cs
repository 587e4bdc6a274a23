/*
 * Holds the mutable connection settings of the current network, filled by
 * AppRuntime.ApplyCurrentNetwork and LoadConfiguration; PickRandomSocket chooses the host and port
 * to use.
 */
using System;
using System.Collections.Generic;

public sealed class NetworkState
{
    public List<ServerEntry> Sockets = new List<ServerEntry>();
    public string NetworkName = String.Empty;
    /// <summary>
    /// Defaults to 10 until a server entry supplies its own rate.
    /// </summary>
    public int IrcMessagesPerSec = 10;
    public string SelectedHost = String.Empty;
    public int SelectedPort;
    public String ProfileBaseUrl = string.Empty;
    public int AccountId;
    public string LoginId;
    public string Password;
    public string Mnemonic;
    public bool IsOper;
    /// <summary>
    /// Resets host and port first so an empty or null list leaves no stale selection. Random.Next's
    /// upper bound is exclusive, so with 3 sockets the index is 0, 1 or 2.
    /// </summary>
    public void PickRandomSocket()
    {
        SelectedHost = String.Empty;
        SelectedPort = 0;
        if (Sockets != null && Sockets.Count > 0)
        {
            System.Random r = new System.Random();
            int i = r.Next(0, Sockets.Count);
            SelectedHost = Sockets[i].Host;
            SelectedPort = Sockets[i].Port;
        }
    }
}
