#region Using directives

using System;
using System.ComponentModel;

#endregion

namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// Data object used to store and transfer connection settings
    /// between modules
    /// </summary>
    /// 
    [Serializable, LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class ConnectionSettings 
		:
		ICloneable
    {
        #region Private data

        private String _host;
        private String _port;
		/// <summary>
		/// Nothing in this class sets the dirty flag; callers set and clear it, and Clone carries
		/// it over.
		/// </summary>
		private bool _dirty;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionSettings() : this( null, null )
        {
			// The chained constructor has already validated, so the licence check runs twice for a
			// default instance.
			LicenseManager.Validate(typeof(ConnectionSettings));
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="host">Host name / IP address</param>
        /// <param name="port">Port number</param>
        public ConnectionSettings( string host, string port )
        {
			LicenseManager.Validate(typeof(ConnectionSettings));

            // Host and port are stored as given, with no check; both may be null, as the default
            // constructor passes.
            _host = host;
            _port = port;
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Host name (property)
        /// </summary>
        public String Host
        {
            get { return _host; }
            set { _host = value; }
        }

        /// <summary>
        /// Port number (property)
        /// </summary>
        public String Port
        {
            get { return _port; }
            set { _port = value; }
        }
        
		/// <summary>
		/// Dirty flag - indicates whether the data has changed or not (property)
		/// </summary>
		public bool Dirty
		{
			get { return _dirty; }
			set { _dirty = value; }
		}
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Create a deep copy of the current object (ICloneable implementation)
        /// </summary>
        /// <returns>A reference to the new object</returns>
        public object Clone()
        {
            // Host and port are strings, so sharing the references still gives an independent
            // copy: changing the clone's properties never alters the original.
            ConnectionSettings settings = 
                new ConnectionSettings( _host, _port );
			// Copied separately because the two-argument constructor leaves the flag false.
			settings.Dirty = this.Dirty;
            return settings;
        }
        #endregion
    }

}
