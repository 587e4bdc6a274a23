using System;

/// <summary>
/// A path computed once, on its first use as a string, from a function and a file name.
/// </summary>
public sealed class LazyString
{
    private readonly Func<string, string> compute;

    private readonly string fileName;

    private string value;

    public LazyString(Func<string, string> compute, string fileName)
    {
        this.compute = compute;
        this.fileName = fileName;
    }

    public static implicit operator string(LazyString path)
    {
        if (path == null)
        {
            return null;
        }
        if (path.value == null)
        {
            path.value = path.compute(path.fileName);
        }
        return path.value;
    }
}
