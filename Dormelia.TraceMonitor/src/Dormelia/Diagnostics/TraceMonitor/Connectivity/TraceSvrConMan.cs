#region Using directives

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// Manages available TraceSvrCon objects
    /// </summary>
    /// 
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class TraceSvrConMan 
    {
        #region Private data

        // Dictionary of connection objects
        private HybridDictionary _connections;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TraceSvrConMan()
        {
			LicenseManager.Validate(typeof(TraceSvrConMan));

            _connections = new HybridDictionary();
        }
        #endregion
        #region Events / Event handlers

        /// <summary>
        /// ActiveConnectionsChanged event
        /// </summary>
        public event ActiveConnectionsChangedEventHandler ActiveConnectionsChanged;
        #endregion
        #region Public methods

        /// <summary>
        /// Create a new connection object
        /// </summary>
        /// <param name="settings">Connection settings</param>
        /// <returns>A connection object initialized to the specified settings, 
        /// but not connected</returns>
        public TraceSvrCon Create( ConnectionSettings settings )
        {
            int pingInterval = 0;
            
            TraceSvrCon con = null;
            Guid conID = Guid.Empty;

            try
            {
                // Read the ping interval from the config
                // file - it might be zero, in which case 
                // the ping timer should be disabled
                pingInterval = int.Parse( System.Configuration.ConfigurationManager.AppSettings[ cVal.ServerPingIntervalKey ]);
            }
            catch
            {
                pingInterval = 0;
            }
            
            // Each connection gets a fresh GUID, which also becomes its dictionary key, so Add
            // never meets a duplicate.
            conID = Guid.NewGuid();
            if ( pingInterval > 0 )
            {
                con = new TraceSvrCon( conID, settings, true, pingInterval );
            }
            else
            {
                con = new TraceSvrCon( conID, settings );
            }
            // The manager subscribes to every connection so it can recompute the active count on
            // any status change.
            con.ConnectionStatusChanged += new ConnectionStatusChangedEventHandler( this.OnConnectionStatusChanged );
            _connections.Add( conID, con );
            
            return con;
        }

        /// <summary>
        /// Remove a connection object from the connection manager
        /// </summary>
        /// <param name="key">Key (id) of the connection object</param>
        public void Remove( Guid key )
        {
            if ( _connections.Contains( key ))
            {
                TraceSvrCon con = _connections[ key ] as TraceSvrCon;
                
                // Disposing the connection also unsubscribes a sink that is still active.
                con.Dispose();
                _connections.Remove( key );
            }
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Get a connection object reference by it's id (property)
        /// </summary>
        public TraceSvrCon this[ Guid key ]
        {
            get
            {
                TraceSvrCon conn = null;
                
                if ( _connections.Contains( key ))
                {
                    // An unknown key returns null rather than throwing.
                    conn = (TraceSvrCon)_connections[ key ];
                }
                return conn;
            }
        }
        #endregion
        #region Private / protected methods

        /// <summary>
        /// Method will be called when a connection's active state is changed
        /// </summary>
        private void OnConnectionStatusChanged( object sender,
            ConnectionStatusChangedEventArgs ev )
        {
            // Pending transitions also trigger this, so listeners may receive the same count
            // twice.
            OnActiveConnectionsChangedEvent();
        }

        /// <summary>
        /// Invoke event delegates for event ActiveConnectionsChanged
        /// </summary>
        private void OnActiveConnectionsChangedEvent()
        {
            try
            {
                if ( ActiveConnectionsChanged != null )
                {
                    ActiveConnectionsChanged(
                        this,
                        new ActiveConnectionsChangedEventArgs( ActiveConnections ));
                }
            }
            catch
            {
            };
        }

        /// <summary>
        /// Helper method to count the number of currently active connections
        /// </summary>
        /// <returns>The count of active connections</returns>
        private int CountCurrentActiveConnections()
        {
            int count = 0;
            
            foreach( object obj in _connections )
            {
                TraceSvrCon con = (TraceSvrCon)((System.Collections.DictionaryEntry)obj).Value;
                
                // Only Connected counts; Pending and Disconnected connections are excluded.
                if ( con.ConnectionStatus == ConnectionStatus.Connected )
                {
                    count++;
                }
            }
            return count;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Get the number of active connections (property)
        /// </summary>
        public int ActiveConnections
        {
            get 
            { 
                return CountCurrentActiveConnections();
            }
        }
        #endregion
    }
}
