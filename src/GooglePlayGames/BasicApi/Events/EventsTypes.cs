/*
 * Declares event visibility and an events client. Callbacks receive a ResponseStatus, and
 * increments are unsigned, so they cannot be negative.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	public enum EventVisibility
	{
		Hidden = 1,
		Revealed = 2
	}

	public interface IEventsClient
	{
		void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);
		void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
