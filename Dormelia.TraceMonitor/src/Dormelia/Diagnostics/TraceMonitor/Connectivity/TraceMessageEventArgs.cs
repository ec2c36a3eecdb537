#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics;

#endregion

namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// TraceSvrCon trace message received event argument
    /// </summary>
    /// 
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class TraceMessageEventArgs 
		:
		EventArgs
    {
        #region Private data

        private TraceMessage _message;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Trace message</param>
        public TraceMessageEventArgs( TraceMessage message )
        {
			// The message is stored as received, without copying or a null check.
			LicenseManager.Validate(typeof(TraceMessageEventArgs));

            _message = message;
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Returns the message object
        /// </summary>
        public TraceMessage Message
        {
            get { return _message; }
        }

        #endregion
    }

}
