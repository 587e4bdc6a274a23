/*
 * Holds the server list and current network name, saved as indented JSON via Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace sabertooth.Models
{
[Serializable]
public sealed class IRCmServersModel
{
	public List<IRCmServerInfo> Servers { get; set; } = new List<IRCmServerInfo>();

	public string CurrentNetworkName { get; set; }

	public void SaveToFile(string outputFile)
	{
		// Null, empty or blank paths fall back to the default servers file.
		if (string.IsNullOrWhiteSpace(outputFile))
		{
			outputFile = AppRuntime.ServersFile;
		}
		System.IO.File.WriteAllText(outputFile, JsonConvert.SerializeObject(this, Formatting.Indented));
	}
}
}
