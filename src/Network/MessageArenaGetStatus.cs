/*
 * Reads the current arena event and turns its start and end strings into DateTime values.
 * SendContent only sets the URL and leaves data untouched.
 */
using System;
namespace Network
{
    public class MessageArenaGetStatus : Message
    {
		public MessageArenaGetStatus(CallbackSuccess callback, CallbackError callbackError = null)
			: base(Command.ArenaGetStatus, callback, callbackError)
		{ }
		public ArenaCurrentEventData CurrentEventData { get; private set;}
        protected override bool SendContent(ref string url, ref System.Collections.IDictionary data)
        {

            url = GetUrlWithApi(Command);
            return true;
        }

        protected override bool CallbackNetworkContent(bool success, System.Collections.IDictionary data, StatusCode statusCode)
        {
            if ( success == false)
                return false;

			ArenaCurrentEventData currentEventData;
			if ( JsonHelper.FromJson<ArenaCurrentEventData>( data, out currentEventData, "current_event") == false )
				return false;
			// A null "current_event" still returns true, but CurrentEventData is not assigned and
			// keeps its prior value, which is null on a fresh message.
			if ( currentEventData != null )
			{
				// Convert.ToDateTime parses with the current culture and throws if the string is
				// not a recognized date. Null or empty strings skip the conversion and leave the
				// DateTime field as it was.
				if (!string.IsNullOrEmpty(currentEventData.event_start_at))
				{
					currentEventData.event_start_at_dateTime = Convert.ToDateTime(currentEventData.event_start_at);
				}
				
				if (!string.IsNullOrEmpty(currentEventData.event_end_at))
				{
					currentEventData.event_end_at_dateTime = Convert.ToDateTime(currentEventData.event_end_at);
				}
				CurrentEventData = currentEventData;
			}

            return true;
        }
    }
}
