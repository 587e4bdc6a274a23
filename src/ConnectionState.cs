using System;

/// <summary>
/// Counts the lines the connection sent and received.
/// </summary>
public sealed class ConnectionState
{
    public int oj() { throw new NotImplementedException(); }
    public int ok() { throw new NotImplementedException(); }
}
