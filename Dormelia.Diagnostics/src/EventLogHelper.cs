/*
 * Public overloads write an event log entry, each forwarding to one private method together with a
 * count of how many arguments its caller supplied, so that the matching EventLog.WriteEntry
 * overload is called rather than one padded with zero or null values. Any exception raised by the
 * write is caught and discarded, so callers never see a failure.
 */
using System.Diagnostics;
using System.Security;
using System;




namespace Dormelia.Diagnostics
{

	public class EventLogHelper
	{

		public static void WriteEntry(string source, string message) 
		{
			WriteEntry(source, message, EventLogEntryType.Information, 0, 0, null, 2);
		}

		public static void WriteEntry(string source, string message, System.Diagnostics.EventLogEntryType type) 
		{
			WriteEntry(source, message, type, 0, 0, null, 3);
		}

		
			
		public static void WriteEntry(string source, string message, EventLogEntryType type, int eventId) 
		{
			WriteEntry(source, message, type, eventId, 0, null, 4);
		}
		            
        
		public static void WriteEntry(string source, string message, EventLogEntryType type, int eventId, short category) 
		{
			WriteEntry(source, message, type, eventId, category, null, 5);
        }
        
		public static void WriteEntry(string source, string message, EventLogEntryType type, int eventId, short category, byte[] rawData) 
		{
			WriteEntry(source, message, type, eventId, category, rawData, 6);
        }

		/// <summary>
		/// paramCount selects the overload and must be 2 through 6; any other value matches no case
		/// and writes nothing. Arguments beyond that count are ignored, so the zero and null
		/// fillers passed by the shorter overloads never reach EventLog.
		/// </summary>
		private static void WriteEntry(string source, string message, 
			EventLogEntryType type, int eventId, 
			short category, byte[] rawData,
			int paramCount)
		{
			
			try
			{
				// Execute the correct method depending on the amount of params
				// the calling method specified
				switch(paramCount)
				{
					case 2:
						EventLog.WriteEntry(source, message);
						break;
					case 3:
						EventLog.WriteEntry(source, message, type);
						break;
					case 4:
						EventLog.WriteEntry(source, message, type, eventId);
						break;
					case 5:
						EventLog.WriteEntry(source, message, type, eventId, category);
						break;
					case 6:
						EventLog.WriteEntry(source, message, type, eventId, category, rawData);
						break;
				}
			}
			// Catch security exception, if not enough permissions.
			// But hide other errors.
			catch (System.Exception){}
		}
	}
}
