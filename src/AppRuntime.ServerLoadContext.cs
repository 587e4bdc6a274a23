using System;

public static partial class AppRuntime
{
    private sealed partial class ServerLoadContext
    {
        public void ImportNetwork(string name) { throw new NotImplementedException(); }
    }
}
