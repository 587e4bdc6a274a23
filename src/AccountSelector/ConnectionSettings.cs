using System.Collections.Generic;

namespace AccountSelector
{
    /// <summary>
    /// The fields of one network as the server dialog edits them.
    /// </summary>
    public sealed class ConnectionSettings
    {
        private string label;

        public string NetworkName;

        /// <summary>Messages per second.</summary>
        public int maxServers;

        public bool IsOper;

        /// <summary>False keeps the network name fixed.</summary>
        public bool IsEnabled = true;

        public List<ServerEntry> servers = new List<ServerEntry>();

        /// <summary>The profile address.</summary>
        public string GetLabel()
        {
            return this.label;
        }

        public void SetLabel(string value)
        {
            this.label = value;
        }
    }
}
