using System.Collections.Generic;

namespace AccountSelector
{
    /// <summary>
    /// The fields of one network as the server dialog edits them.
    /// </summary>
    public sealed class ConnectionSettings
    {
        private string profileUrl;

        public string NetworkName;

        public int MessagesPerSecond;

        public bool IsOper;

        /// <summary>False keeps the network name fixed.</summary>
        public bool IsEnabled = true;

        public List<ServerEntry> servers = new List<ServerEntry>();

        public string GetProfileUrl()
        {
            return this.profileUrl;
        }

        public void SetProfileUrl(string value)
        {
            this.profileUrl = value;
        }
    }
}
