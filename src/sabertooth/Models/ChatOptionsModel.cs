/*
 * Groups display settings and event notifications, each created up front so neither starts null.
 */
using System;

namespace sabertooth.Models
{
[Serializable]
public sealed class ChatOptionsModel
{
	public DisplaySettingsModel DisplaySettings { get; set; } = new DisplaySettingsModel();

	public EventNotifications EventNotifications { get; set; } = new EventNotifications();
}
}
