//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 09-25-2006
//
// Description      : Class for Agent Trace Listener
//
//***********************************************************************

using System;
using System.Collections.Specialized;
using System.Diagnostics;

namespace Dormelia.Diagnostics
{
    /// <summary>
    /// Class for Agent Trace Listener
    /// </summary>
    public class TraceAgentTraceListener: TraceListener
    {
        /// <summary>
        /// When overridden in a derived class, writes the specified message to the listener you create in the derived class.
        /// </summary>
        /// <param name="message">A message to write</param>
        public override void Write(string message)
        {
            // Every Write and WriteLine overload publishes one complete message at Information
            // level. There is no buffering or line terminator, so partial writes become separate
            // messages. The 3 is added to the factory's default stack depth when caller details
            // are gathered, so it must change if the call path into TraceAgent changes depth.
            TraceAgent.Write(message, TraceLevel.Information, String.Empty, null, 3);
        }

        /// <summary>
        /// Writes a message to the TraceAgentTraceListener using the specified category name.
        /// </summary>
        /// <param name="message">Message to write.</param>
        /// <param name="category">A category name used to organize the output.</param>
        public override void Write(string message, string category)
        {
           TraceAgent.Write(message, TraceLevel.Information, category, null, 3);
        }

        /// <summary>
        /// Writes the value of the object's ToString method to the listener by calling Write(string).
        /// </summary>
        /// <param name="o">An Object whose fully qualified class name you want to write.</param>
        public override void Write(object o)
        {
            // A null object is passed over; nothing is published for it.
            if (o == null) return;
            TraceAgent.Write(o.ToString(), TraceLevel.Information, String.Empty, null, 3);
        }

        /// <summary>
        /// Writes a category name and the value of the object's ToString method to the listener by calling Write(string).
        /// </summary>
        /// <param name="o">An Object whose fully qualified class name you want to write.</param>
        /// <param name="category">A category name used to organize the output.</param>
        public override void Write(object o, string category)
        {
            if (o == null) return;
            TraceAgent.Write(o.ToString(), TraceLevel.Information, category, null, 3);
        }

        /// <summary>
        /// Writes a message to the listener you create in the derived class, followed by a line terminator.
        /// </summary>
        /// <param name="message">A message to write</param>
        public override void WriteLine(string message)
        {
            TraceAgent.Write(message, TraceLevel.Information, String.Empty, null, 3);
        }

        /// <summary>
        /// Writes a category name and a message to the listener you create in the derived class, followed by a line terminator.
        /// </summary>
        /// <param name="message">A message to write.</param>
        /// <param name="category">A category name used to organize the output.</param>
        public override void WriteLine(string message, string category)
        {
            TraceAgent.Write(message, TraceLevel.Information, category, null, 3);
        }

        /// <summary>
        /// Writes the value of the object's ToString method to the listener by calling WriteLine(String), followed by a line terminator.
        /// </summary>
        /// <param name="o">An Object whose fully qualified class name you want to write.</param>
        public override void WriteLine(object o)
        {
            if (o == null) return;
            TraceAgent.Write(o.ToString(), TraceLevel.Information, String.Empty, null, 3);
        }

        /// <summary>
        /// Writes a category name and the value of the object's ToString method to the listener you create when you implement the TraceListener class, followed by a line terminator.
        /// </summary>
        /// <param name="o">An Object whose fully qualified class name you want to write.</param>
        /// <param name="category">A category name used to organize the output.</param>
        public override void WriteLine(object o, string category)
        {
            if (o == null) return;
            TraceAgent.Write(o.ToString(), TraceLevel.Information, category, null, 3);
        }

        /// <summary>
        /// Writes a failure message to the TraceAgent at error level.
        /// </summary>
        /// <param name="message">A message to write</param>
        public override void Fail(string message)
        {
            // Fail publishes at Error level.
            TraceAgent.Write(message, TraceLevel.Error, String.Empty, null, 3);
        }

        /// <summary>
        /// Writes a failure message to the TraceAgent at error level, using the detailed message as category.
        /// </summary>
        /// <param name="message">A message to write</param>
        /// <param name="detailMessage">A detailed message to write</param>
        public override void Fail(string message, string detailMessage)
        {
            // The detail message is used as the category, not appended to the body.
            TraceAgent.Write(message, TraceLevel.Error, detailMessage, null, 3);
        }


        /// <summary>
        /// Writes trace information, a data object and event information to the TraceAgent.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the enumeration values that specifies the event type of the trace data.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        public override void TraceEvent(TraceEventCache eventCache, 
                                        string source,
                                        TraceEventType eventType, 
                                        int id)
        {
           // With no extra arguments this binds to the message overload rather than the params
           // overload, so an empty message is published without a format step.
           TraceEvent(eventCache, source, eventType, id, String.Empty);
        }

        /// <summary>
        /// Writes trace information, a formatted array of objects and event information to the outut.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the enumeration values that specifies the event type of the trace data.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array.</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        public override void TraceEvent(TraceEventCache eventCache, 
                                        string source,
                                        TraceEventType eventType, 
                                        int id, 
                                        string format,
                                        params object[] args)
        {
            try
            {
                // Braces in a message meant literally can make Format throw.
                string message = string.Format(format, args);
                TraceEvent(eventCache, source, eventType, id, message);
            }
            catch (FormatException e)
            {
                // A malformed format is reported as an Error event whose body is the exception
                // text; the original event type is dropped.
                TraceEvent(eventCache, source, TraceEventType.Error, id, e.ToString());  
            }
        }

        /// <summary>
        /// Writes trace information, a message, and event information to the TraceAgent.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the enumeration values that specifies the event type of the trace data.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="message">A message to write.</param>
        public override void TraceEvent(TraceEventCache eventCache,
                                        string source, 
                                        TraceEventType eventType, 
                                        int id,
                                        string message)
        {
            NameValueCollection additionalInfo = new NameValueCollection();
            // Reading Callstack builds a full stack trace string for every event, which adds cost
            // to each trace call.
            additionalInfo.Add("Callstack", eventCache.Callstack);
            additionalInfo.Add("LogicalOperationStack", eventCache.LogicalOperationStack.ToString());
            additionalInfo.Add("ProcessId", eventCache.ProcessId.ToString());
            additionalInfo.Add("ThreadId", eventCache.ThreadId.ToString());
            additionalInfo.Add("DateTime", eventCache.DateTime.ToString());
            additionalInfo.Add("Timestamp", eventCache.Timestamp.ToString());
            additionalInfo.Add("TraceEventId", id.ToString());

            TraceLevel traceLevel = TraceLevel.Off;
            // Event types are folded into the library's trace levels. The level chosen here is
            // what the type filter compares against.
            switch (eventType)
            {
                case TraceEventType.Critical:
                    traceLevel = TraceLevel.Error;
                    break;
                case TraceEventType.Error:
                    traceLevel = TraceLevel.Error;
                    break;
                case TraceEventType.Information:
                    traceLevel = TraceLevel.Information;
                    break;
                case TraceEventType.Verbose:
                    traceLevel = TraceLevel.Verbose;
                    break;
                case TraceEventType.Warning:
                    traceLevel = TraceLevel.Warning;
                    break;
                default:
                    // Other event types, such as start or stop, leave the level at Off.
                    break;
            }

            // The trace source name is passed as the category.
            TraceAgent.Write(message, traceLevel, source, additionalInfo, 3);
        }
    }
}
