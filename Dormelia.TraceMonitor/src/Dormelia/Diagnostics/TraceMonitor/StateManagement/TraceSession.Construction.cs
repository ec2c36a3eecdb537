/*
 * Adds the TraceSession constructor that gives each new session a fresh Guid and passes all other
 * arguments on to the constructor that takes the Guid.
 */
using System;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.Messaging;
using Dormelia.Diagnostics.TraceMonitor.UI;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	public partial class TraceSession
	{
		/// <summary>
		/// Creates a session with a new Guid.
		/// </summary>
		public TraceSession(TraceSvrCon connection, MessageStore store, Filter filter, CtrlListView listView, TraceProfile profile, string traceFileName)
			: this(connection, store, filter, listView, profile, traceFileName, Guid.NewGuid())
		{
			// Runs only after the chained constructor has finished, so a missing licence throws
			// LicenseException once that setup is already done.
			System.ComponentModel.LicenseManager.Validate(typeof(TraceSession));
		}
	}
}
