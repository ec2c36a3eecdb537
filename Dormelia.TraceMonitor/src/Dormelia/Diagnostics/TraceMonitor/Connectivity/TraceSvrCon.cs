#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Remoting;

#endregion

namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// Represents a single remote listener connection
    /// </summary>
    /// 
    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class TraceSvrCon 
		: 
		IDisposable
    {
        #region Private data

        // Ping monitor
        private bool             _pingEnabled;
        
        // The core connection object
        private Guid             _conID;
        private ConnectionSettings _settings;
        private TraceEventSink     _sink;
        private String           _connectString;
        private System.Timers.Timer      _pingTimer;
        private ConnectionStatus _conStatus;

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conID">The connection ID</param>
        /// <param name="settings">Connection settings</param>
        public TraceSvrCon( Guid conID, ConnectionSettings settings ) 
            : this( conID, settings, false, 0.0 )
        {
			// The chained constructor has already validated, so this check runs twice.
			LicenseManager.Validate(typeof(TraceSvrCon));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conID">The connection ID</param>
        /// <param name="settings">Connection settings</param>
        /// <param name="pingEnabled">Whether connectivity checks are enabled</param>
        /// <param name="pingInterval">Time in ms between connectivity checks</param>
        public TraceSvrCon(
            Guid conID, 
            ConnectionSettings settings, 
            bool pingEnabled,
            double pingInterval )
        {
			LicenseManager.Validate(typeof(TraceSvrCon));

            // The ID is overwritten below with the caller's value; a connection only reports
            // Guid.Empty when the caller passes it.
            _conID       = Guid.Empty;
            _pingTimer   = new System.Timers.Timer();
            _conStatus   = ConnectionStatus.Disconnected;

            _settings    = settings;
            _conID       = conID;
            _pingEnabled = pingEnabled;

            // Get the connect string
            _connectString = 
                System.Configuration.ConfigurationManager.AppSettings[
                    cVal.ServerTraceSinkConnectStringKey ];

            // Set up the ping monitor
            if ( pingInterval <= 0.0 )
            {
                // A zero or negative interval becomes 10000 ms, because a timer interval must be
                // positive; the ping timer remains off until enabled.
                pingInterval = 10000;
            }
            _pingTimer.Interval = pingInterval;
            _pingTimer.Elapsed  += new System.Timers.ElapsedEventHandler( this.OnPingTimerElapsed );
        }
        #endregion
		#region TraceSvrCon destructor

		~TraceSvrCon()
		{
			// The finalizer calls Dispose, which also unsubscribes a sink that is still there.
			Dispose();
		}

		#endregion
        #region Events / Event Handlers

        /// <summary>
        /// ConnectionStatusChanged event
        /// </summary>
        public event ConnectionStatusChangedEventHandler ConnectionStatusChanged;
        
        /// <summary>
        /// MessageReceived event
        /// </summary>
        public event TraceMessageReceivedEventHandler MessageReceived;

        #endregion
        #region Public properties

        /// <summary>
        /// Returns the current connection ID (property)
        /// </summary>
        public Guid ConID
        {
            get { return _conID; }
        }
    
        /// <summary>
        /// Get / set the connection settings - if disconnected (property)
        /// </summary>
        public ConnectionSettings Settings
        {
            get { return _settings; }
            set 
            { 
                // Changing settings on a live or pending connection disconnects first, so a sink
                // is never left tied to old host/port values.
                if ( this.ConnectionStatus != ConnectionStatus.Disconnected )
                {
                    this.Disconnect();
                }
                _settings = value; 
            }
        }
        
        /// <summary>
        /// Get the connection status (property)
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get { return _conStatus; }
        }

        /// <summary>
        /// Gets/sets the ping enabled flag (property)
        /// </summary>
        public bool PingEnabled
        {
            get 
            { 
                return _pingEnabled; 
            }
            set
            {
                _pingEnabled = value;
                // Enabling ping on a disconnected connection starts the timer; the handler then
                // returns early while there is no sink.
                _pingTimer.Enabled  = _pingEnabled;
            }
        }
        
        /// <summary>
        /// Gets/sets the ping inerval (property)
        /// </summary>
        public double PingInterval
        {
            get 
            { 
                return _pingTimer.Interval; 
            }
            set
            {
                // The timer is stopped around the change so it restarts with the new interval,
                // then resumes only if pinging is enabled.
                _pingTimer.Enabled  = false;
                _pingTimer.Interval = value;
                _pingTimer.Enabled  = _pingEnabled;
            }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Connect to a server
        /// </summary>
        public void Connect()
        {
            // Only one sink per connection; call Disconnect before connecting again.
            if ( _sink != null )
            {
                throw new ConnectionException( "Already connected to a TraceEventSink" );
            }        
            try
            {
                _conStatus = ConnectionStatus.Pending;
                // Subscribers see Pending first, then Connected or Disconnected from the finally
                // block, so every attempt raises two events.
                OnConnectionChangedEvent();
                
                _sink = new TraceEventSink();
                
                _sink.Subscribe( 
					 new MessageReceivedHandler( 
                        this.OnMessage ), 
                        String.Format( _connectString, _settings.Host, _settings.Port ));

                _conStatus = ConnectionStatus.Connected;
                
                // The ping timer only runs after a successful subscribe.
                _pingTimer.Enabled  = _pingEnabled;
            }
            catch( Exception ex )
            {
                // On failure the state is reset so that Connect may be retried; the finally block
                // still reports Disconnected before the exception escapes.
                _conStatus = ConnectionStatus.Disconnected;

                _sink = null;
                
                throw new ConnectionException( "Error connecting to specified host/port", ex );
            }
            finally
            {
                OnConnectionChangedEvent();
            }
        }

        /// <summary>
        /// Disconnect from a server
        /// </summary>
        public void Disconnect()
        {
            // The status goes Pending then Disconnected; if Unsubscribe throws, the status stays
            // Pending and no second event is raised.
            try
            {
                _conStatus = ConnectionStatus.Pending;
                OnConnectionChangedEvent();
                
                // Don't monitor the connection anymore
                _pingTimer.Enabled  = false;
                
                // Disconnect if already connected; a ping tick may clear the field meanwhile
                TraceEventSink sink = _sink;
                if ( sink != null )
                {
                    sink.Unsubscribe();
                }

                _conStatus = ConnectionStatus.Disconnected;
                OnConnectionChangedEvent();
            }
            catch( Exception ex )
            {
                _sink = null;
                
                throw new ConnectionException( "Error disconnecting", ex );
            }
            // The sink is cleared on both paths so that a later Connect is allowed.
            _sink = null;
        }
        #endregion
        #region Private / protected methods

        /// <summary>
        /// Invoke event delegates for event ConnectionChanged
        /// </summary>
        private void OnConnectionChangedEvent()
        {
            // Exceptions from subscribers are swallowed so a failing handler cannot interrupt
            // Connect or Disconnect.
            try
            {
                if ( ConnectionStatusChanged != null )
                {
                    ConnectionStatusChanged(
                        this, 
                        new ConnectionStatusChangedEventArgs( _conStatus ));
                }
            }
            catch( Exception /*ignored*/ )
            {
            };
        }
        
        /// <summary>
        /// Method will be called when connection class passes on a message
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="traceMsg">Trace message</param>
        public void OnMessage( Object sender, TraceMessage traceMsg )
        {
            // Called by the sink for each incoming message; exceptions from subscribers are
            // dropped so the sink keeps delivering.
            try
            {
                if ( MessageReceived != null )
                {
                    MessageReceived(
                        this,
                        new TraceMessageEventArgs( traceMsg ));
                }
            }
            catch( Exception /*ignored*/ )
            {
            };
        }

        /// <summary>
        /// Monitor the connection to make sure it's up
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="ev">Event object</param>
        private void OnPingTimerElapsed( object sender, System.Timers.ElapsedEventArgs ev )
        {
            // The timer is stopped while checking so that slow remote calls do not overlap the
            // next tick.
            bool ok = false;

            try
            {
                _pingTimer.Enabled = false;
                
                if ( _sink == null )
                {
                    return;
                }
                // Reading Connected can make a remote call; a RemotingException there counts as a
                // lost server.
                ok = _sink.Connected;
            }
            catch( RemotingException /*ignored*/ )
            {
                ok = false;
            }
            
            try
            {
                if ( ok == false )
                {
                    _conStatus = ConnectionStatus.Disconnected;
                    // A lost server clears the sink directly without Unsubscribe, so Connect can
                    // create a new one.
                    _sink = null;

                    if ( ConnectionStatusChanged != null )
                    {
                        ConnectionStatusChanged(
                            this, 
                            new ConnectionStatusChangedEventArgs( _conStatus ));
                    }
                }
            }
            catch( Exception /*ignored*/ )
            {
            }
            finally
            {
                // The timer runs on only while pinging is enabled and the sink is still there.
                _pingTimer.Enabled = _pingEnabled && _sink != null;
            }
        }
        #endregion
        #region IDispose

        /// <summary>
        /// IDispose implementation
        /// </summary>
        public void Dispose()
        {
            try
            {
                // A connection disposed while connected gives up its subscription first.
                if ( _sink != null )
                {
                    Disconnect();
                }
                if ( _pingTimer != null )
                {
                    // Detaching the handler before closing stops pending ticks from running
                    // against a disposed connection.
                    _pingTimer.Elapsed -= new System.Timers.ElapsedEventHandler( this.OnPingTimerElapsed );
                    _pingTimer.Enabled = false;
                    _pingTimer.Close();
                    _pingTimer.Dispose();
                }
            }
            catch
            {
                // Put in to catch possible exceptions thrown by
                // the Timer::Dispose method
            }
        }
        #endregion
    }
}
