using System;

namespace Dormelia.Diagnostics {
    #region TraceEventArgs

    /// <summary>
    /// EvenArgs class for event driven trace handling.
    /// A client can subscribe to the Trace event of the ITraceSvr type 
    /// and recevies trace events of fired via the Publish method.
    /// </summary>
    [Serializable]
    public class TraceEventArgs : EventArgs
    {

        #region Constructor Implementation
        /// <summary>
        /// Constructor for the TraceEventArgs object.
        /// </summary>
        public TraceEventArgs()
        {
        }
 
        /// <summary>
        /// Constructor for the TraceEventArgs object.
        /// </summary>
        /// <param name="traceMsg"></param>
        public TraceEventArgs(TraceMessage traceMsg)
        {
            _traceMsg = traceMsg;

        }
        #endregion

        /// <summary>
        /// The class is [Serializable], so binary serialization also serializes this field;
        /// TraceMessage must then be serializable too.
        /// </summary>
        private TraceMessage _traceMsg;

        #region Message Property Implementation
        /// <summary>
        /// The TraceMsg object holds the trace information itself.
        /// </summary>
        public TraceMessage Message
        {
            get
            {
                return _traceMsg;
            }
            set
            {
                _traceMsg = value;
            }
        }

        #endregion

    }
    #endregion
}
