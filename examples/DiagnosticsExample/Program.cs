using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Dormelia.Diagnostics;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace DiagnosticsExample
{
	/// <summary>
	/// Traces through TraceAgent, Trace and a TraceSource; the traceManagement section in the
	/// config file sends the messages to a text file and to the trace server.
	/// </summary>
	internal static class Program
	{
		private static void Main()
		{
			TraceAgent.Write(TraceLevel.Information, "Example started", "Startup");
			try
			{
				throw new InvalidOperationException("order 42 could not be booked");
			}
			catch (Exception ex)
			{
				NameValueCollection info = new NameValueCollection();
				info.Add("order", "42");
				TraceAgent.Write(TraceLevel.Error, ex, "Orders", info);
			}

			// Trace and the TraceSource reach TraceAgent through the TraceAgentTraceListener
			// registered in the config file.
			Trace.WriteLine("Written through System.Diagnostics.Trace", "Ui");
			new TraceSource("Example").TraceEvent(TraceEventType.Warning, 7, "Stock low: {0} left", 3);

			// The publishers run on background threads: give them a moment before the process ends.
			Thread.Sleep(2000);
			Console.WriteLine("Trace written to " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "trace", "example.xml"));
		}
	}
}
