using System.Threading;

/// <summary>
/// Counts the lines the connection sent and received.
/// </summary>
public sealed class ConnectionState
{
    private int sent;
    private int received;

    /// <summary>
    /// Lines sent.
    /// </summary>
    public int GetSent()
    {
        return this.sent;
    }

    /// <summary>
    /// Lines received.
    /// </summary>
    public int GetReceived()
    {
        return this.received;
    }

    public void AddSent()
    {
        Interlocked.Increment(ref this.sent);
    }

    public void AddReceived()
    {
        Interlocked.Increment(ref this.received);
    }
}
