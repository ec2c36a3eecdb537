/*
 * Shared test support for the trace tests. CapturePublisher records each message a trace manager
 * hands it under its publisher's "sink" attribute, and WaitFor polls those records through
 * WaitUntil until the wanted body shows up. Manager writes a traceManagement section, built from
 * Publisher elements, into a fresh app.config and loads it into a TraceManager. Message builds a
 * message with fixed context values that tests compare after a round trip.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dormelia.Diagnostics;
using Xunit;

// Remoting channels, Trace listeners and the event log folder are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dormelia.Tests
{
	/// <summary>
	/// A publisher that keeps what it is handed, by its "sink" attribute.
	/// </summary>
	public class CapturePublisher : ITracePublisher
	{
		/// <summary>
		/// Static, so every publisher instance a manager creates writes into one store. Each member
		/// takes the lock so readers and writers never touch a list at the same time.
		/// </summary>
		private static readonly Dictionary<string, List<TraceMessage>> _sinks = new Dictionary<string, List<TraceMessage>>();

		public void Publish(TraceMessage traceMsg, NameValueCollection configSettings)
		{
			lock (_sinks)
			{
				string sink = configSettings["sink"];
				if (!_sinks.ContainsKey(sink)) _sinks[sink] = new List<TraceMessage>();
				_sinks[sink].Add(traceMsg);
			}
		}

		public static List<TraceMessage> Messages(string sink)
		{
			// Returns a copy, so a caller can go through it while more messages arrive. An unknown
			// sink gives an empty list rather than null.
			lock (_sinks) return _sinks.ContainsKey(sink) ? _sinks[sink].ToList() : new List<TraceMessage>();
		}

		public static TraceMessage WaitFor(string sink, string body)
		{
			TraceMessage found = null;
			// The lambda stores the match in found as it checks, so the hit from the last check is
			// returned without searching again.
			Helpers.WaitUntil(() => (found = Messages(sink).FirstOrDefault(m => m.Body == body)) != null, "message " + body);
			return found;
		}
	}

	internal static class Helpers
	{
		/// <summary>
		/// The condition is checked before the deadline, so one that is already true returns at
		/// once. One still false after timeoutMs (15 s by default) throws, naming what was awaited.
		/// </summary>
		public static void WaitUntil(Func<bool> condition, string what, int timeoutMs = 15000)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				if (DateTime.UtcNow > end) throw new TimeoutException("timed out waiting for " + what);
				Thread.Sleep(20);
			}
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "dormelia-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static int FreePort()
		{
			// Port 0 lets the system pick a free loopback port. The listener is stopped before
			// returning, so the caller can bind that port itself.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>
		/// Points Mono's event log at a folder of this test run (once per process).
		/// </summary>
		public static readonly string EventLogFolder = SetUpEventLog();

		private static string SetUpEventLog()
		{
			string dir = NewFolder();
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
			return dir;
		}

		/// <summary>
		/// A TraceManager configured from a traceManagement section, as an application's
		/// config file would hold it.
		/// </summary>
		public static TraceManager Manager(string publishers, string sectionAttributes = "", bool start = true)
		{
			// Tracing is on with a '*' filter at level 4. sectionAttributes goes into the opening
			// tag as raw text, and start=false leaves StartWork to the caller.
			string file = Path.Combine(NewFolder(), "app.config");
			File.WriteAllText(file,
				"<configuration><configSections><section name='traceManagement' type='Dormelia.Diagnostics.TraceManagementSection, Dormelia.Diagnostics' /></configSections>" +
				"<traceManagement mode='On' " + sectionAttributes + "><filters><filter type='*' level='4' /></filters><publishers>" + publishers +
				"</publishers></traceManagement></configuration>");
			Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = file }, ConfigurationUserLevel.None);
			TraceManager manager = new TraceManager((TraceManagementSection)config.GetSection("traceManagement"));
			if (start) manager.StartWork();
			return manager;
		}

		/// <summary>
		/// One publisher element with its attributes, for Manager.
		/// </summary>
		public static string Publisher(string type, params string[] attributes)
		{
			string attrs = "";
			// Attributes come in name/value pairs, so ("filename", path) makes one attribute
			// element. Only the values are XML-escaped.
			for (int i = 0; i < attributes.Length; i += 2)
				attrs += "<attribute name='" + attributes[i] + "' value='" + System.Security.SecurityElement.Escape(attributes[i + 1]) + "' />";
			// Types in the test namespace load from the test assembly. The GUID key keeps two
			// publishers of the same type apart.
			string assembly = type.StartsWith("Dormelia.Tests") ? "Dormelia.Tests" : "Dormelia.Diagnostics";
			return "<publisher key='" + Guid.NewGuid().ToString("N") + "' mode='On' assembly='" + assembly + "' type='" + type +
				"'><attributes>" + attrs + "</attributes><filters><filter type='*' level='4' /></filters></publisher>";
		}

		public static TraceMessage Message(string body, TraceLevel level = TraceLevel.Information)
		{
			NameValueCollection info = new NameValueCollection();
			info.Add("user", "alice");
			info.Add("order", "42");
			return new TraceMessage(body, "Orders", info, level) { TypeName = "Shop.Cart", MethodName = "Void Add()", MachineName = "host1" };
		}
	}
}
