using sabertooth.Models;

public static partial class AppRuntime
{
    private sealed partial class ServerLoadContext
    {
        /// <summary>
        /// Adds the bundled network of that name to the target unless the target already has it.
        /// </summary>
        public void ImportNetwork(string name)
        {
            IRCmServerInfo server = this.Loaded.Servers.Find(entry => entry.NetworkServerName == name);
            if (server == null || this.Target.Servers.Exists(entry => entry.NetworkServerName == name))
            {
                return;
            }
            this.Target.Servers.Add(server);
            this.ShouldPersist = true;
        }
    }
}
