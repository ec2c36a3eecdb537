#region Using directives

using System;
using System.ComponentModel;

#endregion

namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// Exception thrown if an error occurs in the connection manager
    /// </summary>
    /// 
    [Serializable, LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class ConnectionException 
		:
		ApplicationException
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionException() 
        {
			// Each constructor validates the licence itself, so creating the exception fails with
			// a LicenseException when no valid licence is found, even while another error is being
			// reported.
			LicenseManager.Validate(typeof(ConnectionException));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        public ConnectionException( string message ) : base( message )
        {
			LicenseManager.Validate(typeof(ConnectionException));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public ConnectionException( string message, Exception innerException ) 
            : base( message, innerException )
        {
			// The inner exception keeps the original failure, such as a remoting error raised
			// while subscribing or unsubscribing.
			LicenseManager.Validate(typeof(ConnectionException));
        }
        #endregion
    }
}
