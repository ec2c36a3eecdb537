/*
 * Holds one trace session's pipeline parts (a server connection, a message store, a filter and a
 * list view), together with the profile, trace file name and Guid that configure and identify it.
 * The constructor checks the license and stores the parts with routing set to Disabled, so no
 * messages flow until ImplementRouting is called. ImplementRouting reads the profile's routing and
 * wires the parts' events into one of three chains, removing the previous chain first. The
 * properties expose the parts so TraceSessionCollection can key sessions by Guid and find them by
 * connection or list view.
 */
using System;
using System.Windows.Forms;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.Messaging;
using Dormelia.Diagnostics.TraceMonitor.UI;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	/// <summary>
	/// This class introduces the concept of a trace session.  The trace session encompasses all the facilities
	/// required to support receiving and processing trace messages.  This includes connecting to a remote or
	/// local trace server, providing persistence for trace messages as they are received, and allowing for the
	/// filtering and presentation of trace messages from a particular connection.
	/// </summary>
	[System.ComponentModel.LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public partial class TraceSession : ICloneable
	{
		/// <summary>
		/// Key under which TraceSessionCollection stores this session. Change it only while the
		/// session is outside a collection, because Remove and Contains(TraceSession) look up the
		/// current value, not the key the session was added under.
		/// </summary>
		private Guid _guid;
		private TraceSvrCon _connection;
		private MessageStore _store;
		private Filter _filter;
		private CtrlListView _listView;
		private TraceProfile _profile;
		private string _traceFileName;
		/// <summary>
		/// Routing currently wired into the events. It differs from SessionProfile.Routing until
		/// ImplementRouting runs, and nothing else changes it.
		/// </summary>
		private MessageRouting _routing;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TraceSession(TraceSvrCon connection, MessageStore store, Filter filter, CtrlListView listView, TraceProfile profile, string traceFileName, Guid guid)
		{
			// Runs before any field is set, so a failed license check throws LicenseException and
			// no session is built.
			System.ComponentModel.LicenseManager.Validate(typeof(TraceSession));

			this._guid = guid;
			this._connection = connection;
			this._store = store;
			this._filter = filter;
			this._listView = listView;
			this._profile = profile;
			this._traceFileName = traceFileName;
			// Starts as Disabled, so the first ImplementRouting call has nothing to detach and
			// only attaches the profile's chain.
			this._routing = MessageRouting.Disabled;
		}

		public TraceSvrCon SessionConnection
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._connection;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._connection = value;
			}
		}

		public Guid Guid
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._guid;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._guid = value;
			}
		}

		public MessageStore SessionStore
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._store;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._store = value;
			}
		}

		public Filter SessionFilter
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._filter;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._filter = value;
			}
		}

		public CtrlListView SessionListView
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get	
			{
				return this._listView;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set	
			{
				this._listView = value;
			}
		}

		public TraceProfile SessionProfile
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._profile;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._profile = value;
			}
		}

		public string SessionFileName
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return this._traceFileName;
			}
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				this._traceFileName = value;
			}
		}

		public MessageRouting ActiveRouting
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get 
			{
				return this._routing;
			}
		}

        /// <summary>
        /// Rewires event handlers to match SessionProfile.Routing. It does nothing when the profile
        /// is null or its routing already equals the active one, so repeated calls never stack
        /// duplicate handlers. Otherwise it unsubscribes the old chain first and then subscribes
        /// the new one, so each message travels exactly one chain. Example: going from Disabled to
        /// HardFiltered matches no case in the first switch, then attaches connection to filter,
        /// filter to store, and store to view.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ImplementRouting()
		{
			if (this.SessionProfile != null)
			{
				MessageRouting routing = this.SessionProfile.Routing;
				if (this._routing != routing)
				{
					// Detaching builds new delegates over the same targets and methods, and .NET
					// delegate equality matches them to the subscribed ones. The targets are read
					// from the properties at this moment, so they must be the same objects that
					// were current when this chain was attached.
					switch (this._routing)
					{
						// PassThrough runs connection to store to list view, so every received
						// message is kept and shown.
						case MessageRouting.PassThrough:
							this.SessionConnection.MessageReceived -= new TraceMessageReceivedEventHandler(this.SessionStore.IncomingMessageReceivedHandler);
							this.SessionStore.MessageReceived -= new TraceMessageReceivedEventHandler(this.SessionListView.IncomingMessageReceivedHandler);
							break;
						// SoftFiltered lets the store keep every message, while only messages that
						// pass the filter reach the list view.
						case MessageRouting.SoftFiltered:
							this.SessionConnection.MessageReceived -= new TraceMessageReceivedEventHandler(this.SessionStore.IncomingMessageReceivedHandler);
							this.SessionStore.MessageReceived -= new TraceMessageReceivedEventHandler(this.SessionFilter.IncomingMessageReceivedHandler);
							this.SessionFilter.MessagePassedFilter -= new TraceMessagePassedFilterEventHandler(this.SessionListView.IncomingMessageReceivedHandler);
							break;
						// HardFiltered runs the filter first, so only messages that pass it are
						// stored and shown.
						case MessageRouting.HardFiltered:
							this.SessionConnection.MessageReceived -= new TraceMessageReceivedEventHandler(this.SessionFilter.IncomingMessageReceivedHandler);
							this.SessionFilter.MessagePassedFilter -= new TraceMessagePassedFilterEventHandler(this.SessionStore.IncomingMessageReceivedHandler);
							this.SessionStore.MessageReceived -= new TraceMessageReceivedEventHandler(this.SessionListView.IncomingMessageReceivedHandler);
							break;
					}
					// Disabled, or any other value, matches no case here, so switching to it only
					// detaches the old chain.
					switch (routing)
					{
						case MessageRouting.PassThrough:
							this.SessionConnection.MessageReceived += new TraceMessageReceivedEventHandler(this.SessionStore.IncomingMessageReceivedHandler);
							this.SessionStore.MessageReceived += new TraceMessageReceivedEventHandler(this.SessionListView.IncomingMessageReceivedHandler);
							break;
						case MessageRouting.SoftFiltered:
							this.SessionConnection.MessageReceived += new TraceMessageReceivedEventHandler(this.SessionStore.IncomingMessageReceivedHandler);
							this.SessionStore.MessageReceived += new TraceMessageReceivedEventHandler(this.SessionFilter.IncomingMessageReceivedHandler);
							this.SessionFilter.MessagePassedFilter += new TraceMessagePassedFilterEventHandler(this.SessionListView.IncomingMessageReceivedHandler);
							break;
						case MessageRouting.HardFiltered:
							this.SessionConnection.MessageReceived += new TraceMessageReceivedEventHandler(this.SessionFilter.IncomingMessageReceivedHandler);
							this.SessionFilter.MessagePassedFilter += new TraceMessagePassedFilterEventHandler(this.SessionStore.IncomingMessageReceivedHandler);
							this.SessionStore.MessageReceived += new TraceMessageReceivedEventHandler(this.SessionListView.IncomingMessageReceivedHandler);
							break;
					}
					// Recorded only after the wiring is done, so the next call knows which chain
					// to detach.
					this._routing = routing;
				}
			}
		}

		#region ICloneable Members

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Clone()
		{
			return new TraceSession(_connection, _store, _filter, _listView, _profile, _traceFileName);
		}

		#endregion
	}
}
