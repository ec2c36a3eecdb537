/*
 * Checks each publisher end to end through a TraceManager built from Helpers. The text file
 * publisher appends TraceMessage elements and rolls over; the stylesheet publisher writes the XSLT
 * output; the event log publisher maps levels to entry types. The SQL publisher reports failures
 * as warnings, and the trace server delivers to subscribed sinks. The tests poll with
 * Helpers.WaitUntil rather than reading right after Write, and call EndWork in finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Dormelia.Diagnostics;
using Dormelia.Diagnostics.TraceSvrStub;
using Xunit;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace Dormelia.Tests
{
	public class PublisherTests
	{
		private const string Publishers = "Dormelia.Diagnostics.Publishers.";

		/// <summary>
		/// Opening with ReadWrite and Delete sharing lets the file be read while the publisher may
		/// still hold it. A missing file reads as empty, so WaitUntil keeps polling.
		/// </summary>
		private static string ReadShared(string file)
		{
			if (!File.Exists(file)) return "";
			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			using (StreamReader reader = new StreamReader(fs))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// Reads the TraceMessage elements a text file holds, one after the other.
		/// </summary>
		private static List<TraceMessage> ReadTraceFile(string file)
		{
			List<TraceMessage> list = new List<TraceMessage>();
			// Fragment conformance accepts several top-level elements, as the file holds one
			// TraceMessage after another with no enclosing element.
			XmlReaderSettings settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment };
			using (XmlReader reader = XmlReader.Create(new StringReader(ReadShared(file)), settings))
			{
				reader.MoveToContent();
				// After each ReadXml, MoveToContent skips whitespace to the next node. The loop
				// stops at the first node that is not a TraceMessage element, including the end of
				// input.
				while (reader.NodeType == XmlNodeType.Element && reader.Name == "TraceMessage")
				{
					TraceMessage msg = new TraceMessage();
					msg.ReadXml(reader);
					list.Add(msg);
					reader.MoveToContent();
				}
			}
			return list;
		}

		private static EventLogEntry[] Entries(string source)
		{
			try
			{
				// Reads the whole Application log and keeps only the entries of the given source.
				return new EventLog("Application").Entries.Cast<EventLogEntry>().Where(e => e.Source == source).ToArray();
			}
			catch (Exception)
			{
				// the log is not there yet, or an entry is being written
				return new EventLogEntry[0];
			}
		}

		private static EventLogEntry WaitForEntry(string source, string body)
		{
			EventLogEntry found = null;
			// The assignment inside the condition keeps the entry found on the successful poll, so
			// it can be returned.
			Helpers.WaitUntil(() => (found = Entries(source).FirstOrDefault(e => e.Message.Contains(body))) != null, "event log entry " + body);
			return found;
		}

		[Fact]
		public void TextFile_AppendsEachMessageAsTraceMessageElement()
		{
			// The logs subfolder is not created by the test; writing the file there depends on the
			// publisher creating it.
			string file = Path.Combine(Helpers.NewFolder(), "logs", "trace.xml");
			TraceManager manager = Helpers.Manager(Helpers.Publisher(Publishers + "TraceTextFilePublisher", "filename", file));
			try
			{
				manager.Write(Helpers.Message("first"));
				manager.Write(Helpers.Message("second", TraceLevel.Error));
				// Waiting for "second" suffices, since "first" was written before it.
				Helpers.WaitUntil(() => ReadShared(file).Contains("second"), "second message in file");
			}
			finally
			{
				manager.EndWork();
			}

			List<TraceMessage> messages = ReadTraceFile(file);
			Assert.Equal(new[] { "first", "second" }, messages.Select(m => m.Body));
			Assert.Equal(TraceLevel.Error, messages[1].Level);
			// The "order" entry with value "42" comes from Helpers.Message; this checks that
			// additional information survives the file.
			Assert.Equal("42", messages[1].AdditionalInformation["order"]);
		}

		/// <summary>
		/// The two modes are spelt in different cases, so both spellings have to be recognised.
		/// </summary>
		[Theory]
		[InlineData("Delete", 0)]
		[InlineData("MOVE", 1)]
		public void TextFile_RollsOverAFileLargerThanRollOverSize(string mode, int movedFiles)
		{
			string folder = Helpers.NewFolder();
			string file = Path.Combine(folder, "trace.xml");
			TraceManager manager = Helpers.Manager(Helpers.Publisher(Publishers + "TraceTextFilePublisher",
				"filename", file, "rollovermode", mode, "rolloversize", "1"));
			try
			{
				// The 1500-character body pushes the file past the roll-over size of 1. The file
				// is then rolled over before "after" is written, and it ends up holding only that
				// message.
				manager.Write(Helpers.Message("big" + new string('x', 1500)));
				manager.Write(Helpers.Message("after"));
				Helpers.WaitUntil(() => ReadShared(file).Contains("after"), "message after roll-over");
			}
			finally
			{
				manager.EndWork();
			}

			Assert.Equal(new[] { "after" }, ReadTraceFile(file).Select(m => m.Body));
			// In move mode the old file is kept beside the log under a name ending in
			// "_trace.xml", and it holds the big message alone.
			string[] moved = Directory.GetFiles(folder, "*_trace.xml");
			Assert.Equal(movedFiles, moved.Length);
			if (movedFiles > 0)
				Assert.StartsWith("big", ReadTraceFile(moved[0]).Single().Body);
		}

		[Fact]
		public void Stylesheet_AppendsTheStylesheetOutputPerMessage()
		{
			string folder = Helpers.NewFolder();
			string xslt = Path.Combine(folder, "line.xslt");
			string output = Path.Combine(folder, "out", "trace.txt");
			// With text output the stylesheet turns each message into "[Level] Body;", so
			// successive messages run together with no separator.
			File.WriteAllText(xslt,
				"<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/>" +
				"<xsl:template match='/TraceMessage'>[<xsl:value-of select='Level'/>] <xsl:value-of select='Body'/>;</xsl:template></xsl:stylesheet>");
			TraceManager manager = Helpers.Manager(Helpers.Publisher(Publishers + "TraceStylesheetPublisher", "filename", output, "stylesheet", xslt));
			try
			{
				manager.Write(Helpers.Message("one", TraceLevel.Warning));
				manager.Write(Helpers.Message("two"));
				Helpers.WaitUntil(() => ReadShared(output).Contains("two"), "second stylesheet output");
			}
			finally
			{
				manager.EndWork();
			}

			// "two" was written without a level and comes out as [Information], the level
			// Helpers.Message gives by default.
			Assert.Equal("[Warning] one;[Information] two;", ReadShared(output));
		}

		[Fact]
		public void EventLog_WritesEntryWithTheLevelsEntryType()
		{
			Assert.NotNull(Helpers.EventLogFolder);
			string source = "Dormelia.Tests.EventLog";
			// GUID bodies single out this run's entries among any the log already holds for the
			// same source.
			string error = Guid.NewGuid().ToString("N"), verbose = Guid.NewGuid().ToString("N");
			TraceManager manager = Helpers.Manager(Helpers.Publisher(Publishers + "TraceEventLogPublisher", "source", source));
			try
			{
				manager.Write(Helpers.Message(error, TraceLevel.Error));
				manager.Write(Helpers.Message(verbose, TraceLevel.Verbose));

				EventLogEntry entry = WaitForEntry(source, error);
				Assert.Equal(EventLogEntryType.Error, entry.EntryType);
				Assert.Contains("<TraceMessage>", entry.Message);
				// EventLogEntryType has no verbose type, and the Verbose message is written as
				// Information.
				Assert.Equal(EventLogEntryType.Information, WaitForEntry(source, verbose).EntryType);
			}
			finally
			{
				manager.EndWork();
			}
		}

		[Fact]
		public void Sql_BindsParametersThenReportsTheUnreachableServerAsWarning()
		{
			Assert.NotNull(Helpers.EventLogFolder);
			string source = "Dormelia.Diagnostics.Publishers.TraceSQLPublisher";
			// Nothing answers on the free port, and Connect Timeout is 2 seconds, so each insert
			// fails quickly.
			string connection = "Data Source=127.0.0.1," + Helpers.FreePort() + ";Connect Timeout=2;Integrated Security=false;User ID=u;Password=p";
			string goodMarker = Guid.NewGuid().ToString("N"), badMarker = Guid.NewGuid().ToString("N");
			// Two SQL publishers share the connection. The first binds @body and @info to the body
			// and AdditionalInfo; the second names the item NoSuchItem. In commandparameters, #
			// separates parameters and ; separates a parameter's parts.
			TraceManager manager = Helpers.Manager(
				Helpers.Publisher(Publishers + "TraceSQLPublisher", "connectionstring", connection,
					"commandtext", "INSERT INTO Trace (Body, Info) VALUES (@body, @info) -- " + goodMarker,
					"commandparameters", "sqlParam=@body;msgProp=body#sqlParam=@info;msgProp=AdditionalInfo") +
				Helpers.Publisher(Publishers + "TraceSQLPublisher", "connectionstring", connection,
					"commandtext", "INSERT INTO Trace (Body) VALUES (@body) -- " + badMarker,
					"commandparameters", "sqlParam=@body;msgProp=NoSuchItem"));
			try
			{
				manager.Write(Helpers.Message("to sql"));
				// At least two warnings are awaited: one naming the SqlException, one naming
				// NoSuchItem. The source is fixed, so entries from earlier runs may also count.
				Helpers.WaitUntil(() => Entries(source).Count(e => e.EntryType == EventLogEntryType.Warning) >= 2, "two warnings");
			}
			finally
			{
				manager.EndWork();
			}
			string[] warnings = Entries(source).Select(e => e.Message).ToArray();
			Assert.Contains(warnings, w => w.Contains("SqlException"));
			Assert.Contains(warnings, w => w.Contains("NoSuchItem"));
		}

		[Fact]
		public void TraceSvr_DeliversToSubscribedSinksUntilUnsubscribeOrServerGone()
		{
			TraceSvrHost host = TraceSvrHost.Start(0);
			// A remoting proxy to the host lets the test call Ping directly with the sink's
			// handler.
			ITraceSvr server = (ITraceSvr)Activator.GetObject(typeof(ITraceSvr), host.Url);
			TraceEventSink sink = new TraceEventSink(), witness = new TraceEventSink();
			List<string> received = new List<string>(), seen = new List<string>();
			TraceManager manager = Helpers.Manager(Helpers.Publisher(Publishers + "TraceSvrPublisher", "url", host.Url));
			bool stopped = false;
			try
			{
				// The sink records the body with its "user" entry, which Helpers.Message fills
				// with "alice".
				sink.Subscribe((sender, msg) => { lock (received) received.Add(msg.Body + "/" + msg.AdditionalInformation["user"]); }, host.Url);
				// The witness stays subscribed, so it signals when a later message has been
				// delivered and the sink's silence can be checked without a fixed wait.
				witness.Subscribe((sender, msg) => { lock (seen) seen.Add(msg.Body); }, host.Url);
				Assert.True(sink.Connected);

				manager.Write(Helpers.Message("over the wire"));
				Helpers.WaitUntil(() => { lock (received) return received.Contains("over the wire/alice"); }, "message at the sink");

				sink.Unsubscribe();
				// After Unsubscribe, the server's Ping reports the sink's handler as unknown.
				Assert.False(server.Ping(sink.MyTraceHandler));
				manager.Write(Helpers.Message("after unsubscribe"));
				Helpers.WaitUntil(() => { lock (seen) return seen.Contains("after unsubscribe"); }, "message at the witness");
				lock (received) Assert.Equal(new[] { "over the wire/alice" }, received);

				Assert.True(witness.Connected);
				host.Stop();
				stopped = true;
				// Once the host has stopped, the witness that was connected reports Connected as
				// false.
				Assert.False(witness.Connected);
			}
			finally
			{
				manager.EndWork();
				// The stopped flag keeps the host from being stopped twice when the test got that
				// far.
				if (!stopped) host.Stop();
			}
		}

		[Fact]
		public void Subscribe_StaysSubscribedWhenMessagesArriveWhileSubscribing()
		{
			TraceSvrHost host = TraceSvrHost.Start(0);
			ITraceSvr server = (ITraceSvr)Activator.GetObject(typeof(ITraceSvr), host.Url);
			bool stop = false;
			// The flood thread publishes as fast as it can while the loop subscribes ten sinks in
			// turn; each one must still report Connected.
			Thread flood = new Thread(() => { while (!Volatile.Read(ref stop)) server.Publish(new TraceMessage("flood", "", TraceLevel.Error)); });
			flood.Start();
			try
			{
				for (int i = 0; i < 10; i++)
				{
					TraceEventSink sink = new TraceEventSink();
					sink.Subscribe((sender, msg) => { }, host.Url);
					Assert.True(sink.Connected);
					sink.Unsubscribe();
				}
			}
			finally
			{
				// The flag ends the flood loop and Join waits for its last publish; only then is
				// the host stopped.
				Volatile.Write(ref stop, true);
				flood.Join();
				host.Stop();
			}
		}
	}
}
