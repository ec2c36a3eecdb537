/*
 * Carries a connection's status to ConnectionStatusChanged handlers; TraceSvrCon builds a new
 * instance holding its current status (Pending, Connected or Disconnected) each time it raises
 * that event.
 */
#region Using directives

using System;
using System.ComponentModel;

#endregion

namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// TraceSvrCon connection status changed event argument
    /// </summary>
    /// 
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class ConnectionStatusChangedEventArgs 
		:
		EventArgs
    {
        #region Private data

        /// <summary>
        /// Set only in the constructor, so the reported status cannot change after the event is
        /// raised.
        /// </summary>
        private ConnectionStatus _status;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="status">Status value</param>
        public ConnectionStatusChangedEventArgs( ConnectionStatus status )
        {
			// If the license check throws, no argument is built; TraceSvrCon creates these inside
			// try blocks that swallow the exception, so handlers simply receive nothing.
			LicenseManager.Validate(typeof(ConnectionStatusChangedEventArgs));

            _status = ConnectionStatus.Disconnected;
            _status = status;
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Returns the connection status
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get { return _status; }
        }

        #endregion
    }

}
