using System.Collections.Generic;

/// <summary>
/// The outgoing line queue of the connection.
/// </summary>
public sealed class BufferPool
{
    private readonly Queue<string> lines;
    private readonly int lineLength;

    /// <summary>
    /// capacity: lines the queue holds before it grows; lineLength: longer lines are cut to it.
    /// </summary>
    public BufferPool(int capacity, int lineLength)
    {
        this.lines = new Queue<string>(capacity);
        this.lineLength = lineLength;
    }

    /// <summary>
    /// The number of lines waiting.
    /// </summary>
    public int Count()
    {
        lock (this.lines)
        {
            return this.lines.Count;
        }
    }

    public void Add(string line)
    {
        lock (this.lines)
        {
            this.lines.Enqueue(line.Length > this.lineLength ? line.Substring(0, this.lineLength) : line);
        }
    }

    /// <summary>
    /// The oldest waiting line, or null when none waits.
    /// </summary>
    public string Take()
    {
        lock (this.lines)
        {
            return this.lines.Count > 0 ? this.lines.Dequeue() : null;
        }
    }

    public void Clear()
    {
        lock (this.lines)
        {
            this.lines.Clear();
        }
    }
}
