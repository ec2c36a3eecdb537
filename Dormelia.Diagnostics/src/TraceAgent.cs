using System;
using System.Collections.Specialized;
using System.Diagnostics;
using Dormelia.Diagnostics;
using System.Configuration;



namespace Dormelia.Diagnostics
{
	/// <summary>
	/// The TraceAgent class is the interface to the trace and debug framework.
	/// Via several static methods trace information is passed to the underlying singleton Trace Manager
	/// implementation.
	/// </summary>
	public sealed class TraceAgent
	{
		/// <summary>
		/// Static facade; the static constructor runs once per AppDomain, on first use of
		/// TraceAgent.
		/// </summary>
		private static string TRACEMANAGEMENT_CONFIG_SECTION = "traceManagement";
		private static object _syncRoot;
		private static TraceManagementSection _traceSettings;
		private static TraceManager _traceMgr;

		static TraceAgent()
		{
			_syncRoot = new Object();
			// Null if the section is missing or of another type. TraceManager's constructor then
			// throws on _traceSettings.Filters, the catch below logs it, and _traceMgr stays null.
			_traceSettings = ConfigurationManager.GetSection(TRACEMANAGEMENT_CONFIG_SECTION) as TraceManagementSection;
			_traceMgr = null;
			if (_traceMgr == null)
			{
				lock (_syncRoot)  
				{
					if (_traceMgr == null)
					{
						try
						{
							_traceMgr = new TraceManager(_traceSettings);
							// Tracing is active from the first use of TraceAgent until the AppDomain
							// ends.
							_traceMgr.StartWork();
							AppDomain.CurrentDomain.ProcessExit += new EventHandler(Shutdown);
							AppDomain.CurrentDomain.DomainUnload += new EventHandler(Shutdown);
						}
						catch (Exception) 
						{
							// No retry follows; for the rest of the AppDomain every Write is
							// dropped in InternalWrite.
							EventLog.WriteEntry(typeof(TraceAgent).FullName, 
								"Critical Error: could not create TraceManager! No publishing will be possible!", 
								EventLogEntryType.Error);
						}
					}
				}
			}
		}


		// one can never be shure: the shared manager ends with the AppDomain
		private static void Shutdown(object sender, EventArgs e)
		{
			// the trace manager singleton
			if (_traceMgr !=null)
			{
				lock (_syncRoot) 
				{
					if (_traceMgr !=null)
					{
						_traceMgr.EndWork();
						_traceMgr = null;
					}
				}
			}

		}


		#region Trace Write Methods

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="ex">The exception to trace</param>
		public static void Write(TraceLevel level, Exception ex)
		{
			// ex must not be null. ToString runs before any guarded code, so null throws to the
			// caller.
			BuildMsgAndWrite(level, ex.ToString(), string.Empty, null, 0);

		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="ex">The exception to trace</param>
		/// <param name="category">Additional category of the trace information.</param>
		public static void Write(TraceLevel level, Exception ex, string category)
		{
			// Same rule: a null ex throws here, not inside the guarded build.
			BuildMsgAndWrite(level, ex.ToString(), category, null, 0);
		}

		/// <summary>
		/// Traces a text message with a category, a trace level and additional information stored in a NameValueCollection
		/// object.
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="ex">The exception to trace</param>
		/// <param name="category">Additional category of the trace information.</param>
		/// <param name="additionalInfo">NameValueCollection instance to hold additional information</param>
		public static void Write(TraceLevel level, Exception ex, string category, NameValueCollection additionalInfo)
		{
			BuildMsgAndWrite(level, ex.ToString(), category, additionalInfo, 0);
		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="body">The body text of the trace message</param>
		public static void Write(TraceLevel level, string body)
		{
			// Every overload without stackFrames passes 0 additional stack frames.
			BuildMsgAndWrite(level, body, string.Empty, null, 0);

		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="body">The body text of the trace message</param>
		/// <param name="category">Additional category of the trace information.</param>
		public static void Write(TraceLevel level, string body, string category)
		{
			BuildMsgAndWrite(level, body, category, null, 0);
		}

		/// <summary>
		/// Traces a text message with a category, a trace level and additional information stored in a NameValueCollection
		/// object.
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="category">Additional category of the trace information.</param>
		/// <param name="additionalInfo">NameValueCollection instance to hold additional information</param>
		public static void Write(TraceLevel level, string body, NameValueCollection additionalInfo)
		{
			BuildMsgAndWrite(level, body, string.Empty, additionalInfo, 0);
		}

		/// <summary>
		/// Traces a text message with a category, a trace level and additional information stored in a NameValueCollection
		/// object.
		/// </summary>
		/// <param name="level">Trace level of the message</param>
		/// <param name="body">The body text of the trace message</param>
		/// <param name="category">Additional category of the trace information.</param>
		/// <param name="additionalInfo">NameValueCollection instance to hold additional information</param>
		public static void Write(TraceLevel level, string body, string category, NameValueCollection additionalInfo)
		{
			BuildMsgAndWrite(level, body, category, additionalInfo, 0);
		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="ex">The exception to trace</param>
		/// <param name="level">Trace level of the message</param>
		public static void Write(Exception ex, TraceLevel level)
		{
			BuildMsgAndWrite(level, ex.ToString(), string.Empty, null, 0);

		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="ex">The exception to trace</param>
		/// <param name="level">Trace level of the message</param>
		/// <param name="category">Additional category of the trace information.</param>
		public static void Write(Exception ex, TraceLevel level, string category)
		{
			BuildMsgAndWrite(level, ex.ToString(), category, null, 0);
		}

		/// <summary>
		/// Traces a text message with a category, a trace level and additional information stored in a NameValueCollection
		/// object.
		/// </summary>
		/// <param name="ex">The exception to trace</param>
		/// <param name="level">Trace level of the message</param>
		/// <param name="category">Additional category of the trace information.</param>
		/// <param name="additionalInfo">NameValueCollection instance to hold additional information</param>
		public static void Write(Exception ex, TraceLevel level, string category, NameValueCollection additionalInfo)
		{
			BuildMsgAndWrite(level, ex.ToString(), category, additionalInfo, 0);
		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="body">The body text of the trace message</param>
		/// <param name="level">Trace level of the message</param>
		public static void Write( string body, TraceLevel level)
		{
			BuildMsgAndWrite(level, body, string.Empty, null, 0);

		}

		/// <summary>
		/// Traces a text message with a category and a trace level
		/// </summary>
		/// <param name="body">The body text of the trace message</param>
		/// <param name="level">Trace level of the message</param>
		/// <param name="category">Additional category of the trace information.</param>
		public static void Write(string body, TraceLevel level, string category)
		{
			BuildMsgAndWrite(level, body, category, null, 0);
		}

		/// <summary>
		/// Traces a text message with a category and a trace level and additional informations
		/// </summary>
		/// <param name="body">The body text of the trace message</param>
		/// <param name="level">Trace level of the message</param>
		/// <param name="category">Additional category of the trace information.</param>
		public static void Write(string body, TraceLevel level, string category, NameValueCollection additionalInfo)
		{
			BuildMsgAndWrite(level, body, category, additionalInfo, 0);
		}

		
		/// <summary>
		/// stackFrames is passed to TraceMessageFactory as additionalStackFrames.
		/// </summary>
		public static void Write(string body, TraceLevel level, string category, NameValueCollection additionalInfo, int stackFrames)
		{
			BuildMsgAndWrite(level, body, category, additionalInfo, stackFrames);
		}
		#endregion

        /// <summary>
        /// A prebuilt message skips TraceMessageFactory and goes straight to the manager filters.
        /// </summary>
        public static void Write(TraceMessage traceMsg)
        {
            if (traceMsg == null) return;
            InternalWrite(traceMsg);
        }

        /// <summary>
        /// Method to create the message object that will be enqueued for further processing.
        /// </summary>
        private static void BuildMsgAndWrite(TraceLevel level, string body, string category, NameValueCollection additionalInfo, int additionalStackFrames)
        {
            try
            {
                // Create a tracebody object
                TraceMessage newTraceMessage;
                // _traceSettings may be null here when the configuration section was missing.
                newTraceMessage = TraceMessageFactory.CreateTraceMessage(body, category, level, additionalStackFrames, additionalInfo, _traceSettings);

                // The caller's collection is assigned after creation. When it is null, whatever
                // the factory set stays.
                if (additionalInfo != null) newTraceMessage.AdditionalInformation = additionalInfo;

                InternalWrite(newTraceMessage);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown, so building a message never throws to the
                // caller.
                EventLog.WriteEntry(typeof(TraceAgent).FullName, ex.ToString(), EventLogEntryType.Error);

            }

        }


		/// <summary>
		/// Method to enqueue the message for processing.
		/// </summary>
		private static void InternalWrite(TraceMessage traceMsg)
		{

            try
            {
                if (traceMsg == null) return;
                // Null when the manager could not be created; the message is dropped.
                if (_traceMgr == null) return;
                // send the message to the tace manager
                _traceMgr.Write(traceMsg);
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(typeof(TraceAgent).FullName, ex.ToString(), EventLogEntryType.Error);
            }
		}


	}
}
