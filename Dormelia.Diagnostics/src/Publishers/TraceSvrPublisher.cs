//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 10-25-2006
//
// Description      : Class for TraceSvr Publisher
//
//***********************************************************************

using System;
using System.Collections.Specialized;
using System.Runtime.Remoting.Messaging;

namespace Dormelia.Diagnostics.Publishers
{
    /// <summary>
    /// Class for TraceSvr Publisher
    /// </summary>
    public class TraceSvrPublisher : ITracePublisher
    {
        /// <summary>
        /// Delegate that defines how the TraceSvr is accessed.
        /// </summary>
        private delegate void TraceSvrPostDelegate(TraceMessage traceMsg);

        /// <summary>
        /// The URL publisher setting.
        /// </summary>
        private const string TRACESVRPUBLISHER_SETTING_URL = "url";

        /// <summary>
        /// Public Constructor
        /// </summary>
        public TraceSvrPublisher()
            :base()
        {}

        /// <summary>
        /// Publishes a Trace Message to a TraceSvr.
        /// </summary>
        /// <param name="traceMsg">the trace message</param>
        /// <param name="configSettings">name value publisher configuration properties, including the url of the TraceSvr</param>
        public void Publish(TraceMessage traceMsg, NameValueCollection configSettings)
        {
            try
            {
                //
                // Config properties can not be empty.
                //
                if (configSettings == null || traceMsg == null)
                    return;

                string traceSvrPath = configSettings[TRACESVRPUBLISHER_SETTING_URL];
                AsyncCallback ac = new AsyncCallback(this.PublishCallback);
                // GetObject only builds a remoting proxy and does not contact the server. An
                // unreachable server therefore shows up as an exception in PublishCallback, not
                // here. A new proxy is created for every message.
                ITraceSvr ts = (ITraceSvr)Activator.GetObject(typeof(ITraceSvr), traceSvrPath);

                if (ts != null)
                {
                    TraceSvrPostDelegate del = new TraceSvrPostDelegate(ts.Publish);
                    // The call runs on a thread-pool thread and Publish returns at once. The
                    // message travels by value because TraceMessage is serializable.
                    del.BeginInvoke(traceMsg, ac, null);
                }
            }
            catch (Exception)
            {
                //
                // This is a publisher, do not throw exceptions when we cannot publish a message,
                // instead fail silently. 
                //
            }
        }

        /// <summary>
        /// Called upon completion of call to TraceSvr.
        /// </summary>
        /// <param name="ar">The IAsyncResult sent on completion</param>
        public void PublishCallback(IAsyncResult ar)
        {
            try
            {
                TraceSvrPostDelegate del = (TraceSvrPostDelegate)((AsyncResult)ar).AsyncDelegate;
                // EndInvoke completes the asynchronous call and surfaces any remote exception,
                // which is then discarded.
                del.EndInvoke(ar);
            }
            catch (Exception)
            {
                //
                // This is a publisher, do not throw exceptions when we cannot publish a message,
                // instead fail silently. 
                //
            }
        }
    }
}
