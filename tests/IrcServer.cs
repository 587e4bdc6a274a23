using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// An ngircd of its own on a free loopback port, with password "pw" and no penalties.
/// </summary>
public sealed class IrcServer : IDisposable
{
    public readonly int Port = FreePort();
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly Process process;

    public IrcServer()
    {
        Directory.CreateDirectory(this.folder);
        string config = Path.Combine(this.folder, "ngircd.conf");
        // MaxPenaltyTime 0 keeps the server from slowing fast senders, and MaxConnectionsIP 0
        // lifts the limit on loopback connections.
        File.WriteAllText(config, "[Global]\nName = irc.test\nListen = 127.0.0.1\nPorts = " + this.Port
            + "\nPassword = pw\n[Limits]\nMaxPenaltyTime = 0\nMaxConnectionsIP = 0\n[Options]\nPAM = no\nIdent = no\nDNS = no\n");
        // "-n" keeps ngircd in the foreground, so the started process is the server and Kill stops
        // it.
        ProcessStartInfo start = new ProcessStartInfo("ngircd", "-n -f " + config);
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        this.process = Process.Start(start);
        // Draining both redirected streams keeps full pipe buffers from stalling the server.
        this.process.BeginOutputReadLine();
        this.process.BeginErrorReadLine();
        // Up to 250 tries 20 ms apart, about five seconds; if none connects, the constructor still
        // returns.
        for (int i = 0; i < 250; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", this.Port).Close();
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(20);
            }
        }
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        this.process.Kill();
        // The wait lets the process end before its folder is deleted.
        this.process.WaitForExit();
        Directory.Delete(this.folder, true);
    }
}
