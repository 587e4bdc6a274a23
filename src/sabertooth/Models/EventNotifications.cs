/*
 * Eight independent flags choosing which chat events are shown and which play a sound; all start
 * false since none has an initializer.
 */
using System;

namespace sabertooth.Models
{
[Serializable]
public sealed class EventNotifications
{
	public bool ShowJoins { get; set; }

	public bool PlaySoundOnJoin { get; set; }

	public bool ShowAwayAndUserStatusChanges { get; set; }

	public bool PlaySoundOnKick { get; set; }

	public bool ShowDepartures { get; set; }

	public bool PlaySoundOnTaggedUser { get; set; }

	public bool PlaySoundOnInvite { get; set; }

	public bool PlaySoundOnNewWhisp { get; set; }
}
}
