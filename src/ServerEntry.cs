/// <summary>
/// One host and port; NetworkState.PickRandomSocket chooses among a list of these.
/// </summary>
public sealed class ServerEntry
{
    public string Host;

    public int Port;
}
