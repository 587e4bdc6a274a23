using System;

/// <summary>
/// The outgoing line queue of the connection.
/// </summary>
public sealed class BufferPool
{
    public BufferPool(int capacity, int lineLength) { throw new NotImplementedException(); }
    public int py() { throw new NotImplementedException(); }
}
