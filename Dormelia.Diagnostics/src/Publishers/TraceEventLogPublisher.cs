/*
 * Publisher that writes each trace message as XML to the event log, under the source named by the
 * "source" attribute, with the message level mapped to an entry type. A null argument or a missing
 * source makes it return without writing, and any exception is swallowed.
 */
using System.Diagnostics;
using Dormelia.Diagnostics;
using System.Collections.Specialized;




namespace Dormelia.Diagnostics.Publishers
{	
	public class  TraceEventLogPublisher : ITracePublisher
	{
		private const string TRACEVENTLOG_PUBLISHER_SETTING_SOURCE = "source";
		public TraceEventLogPublisher()
		{		
		}	

		#region ITracePublisher Members

		public void Publish(TraceMessage traceMsg, NameValueCollection configSettings)
		{
			try
			{

				if (configSettings == null || traceMsg == null) return;
				string eventLogSource = configSettings[TRACEVENTLOG_PUBLISHER_SETTING_SOURCE];
				if (eventLogSource == null) return;
				
				// write to the event
				WriteToEventLog(traceMsg, eventLogSource);
			
			}
			catch{}
		}
		
		#endregion

		
		#region Private methods
		private void WriteToEventLog(TraceMessage traceMsg, string source)
		{
			try
			{

				EventLogEntryType traceEntryType = EventLogEntryType.Information;
				// Only Error and Warning keep their own entry type; Off, Information, Verbose and
				// any other level become Information.
				switch (traceMsg.Level)
				{
					case TraceLevel.Error:
						traceEntryType = System.Diagnostics.EventLogEntryType.Error;
						break;
					case TraceLevel.Warning:
						traceEntryType = System.Diagnostics.EventLogEntryType.Warning;
						break;
					default:
						traceEntryType = System.Diagnostics.EventLogEntryType.Information;
						break;

				}

				EventLogHelper.WriteEntry(source, traceMsg.ToXmlString(), traceEntryType);
					
				
			}
			catch {} // silent. really.

		}
	
		#endregion
	}
	
}
