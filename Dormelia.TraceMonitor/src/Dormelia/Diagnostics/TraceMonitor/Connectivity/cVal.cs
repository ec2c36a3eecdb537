namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
	/// <summary>
	/// Names of the monitor's appSettings.
	/// </summary>
	internal static class cVal
	{
		/// <summary>
		/// Remoting url of the trace server's sink; {0} is the host, {1} the port.
		/// </summary>
		internal const string ServerTraceSinkConnectStringKey = "TraceSvrConnectString";

		/// <summary>
		/// Milliseconds between two pings of a connected trace server; 0 turns pinging off.
		/// </summary>
		internal const string ServerPingIntervalKey = "TraceSvrPingInterval";
	}
}
