/*
 * Tests TraceAgent tracing and the managers behind it. Each message is caught by a
 * CapturePublisher, under the publisher names "agent", "off" or "queue". Each test writes bodies
 * made unique by GUIDs, so tests that share a publisher can still pick out their own messages.
 * Before reading anything, a test first calls WaitFor on a body. The filters these tests rely on
 * are keyed on the calling type, so the checks depend on which class calls Write.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using Dormelia.Diagnostics;
using Xunit;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace Dormelia.Tests
{
	/// <summary>
	/// Traces from a type that the "agent" publisher lets through at Verbose level.
	/// </summary>
	internal static class Chatty
	{
		/// <summary>
		/// Chatty and Blocked are identical apart from their type names, which are the only thing
		/// the filters see differently.
		/// </summary>
		public static void Say(TraceLevel level, string body) { TraceAgent.Write(body, level, "Chat"); }
	}

	/// <summary>
	/// Traces from a type the global filter turns off.
	/// </summary>
	internal static class Blocked
	{
		public static void Say(TraceLevel level, string body) { TraceAgent.Write(body, level, "Chat"); }
	}

	public class TraceAgentTests
	{
		/// <summary>
		/// The "N" format gives 32 hex digits with no dashes.
		/// </summary>
		private static string NewBody() { return Guid.NewGuid().ToString("N"); }

		[Fact]
		public void Write_BuildsMessageWithContextAndDefaultCategory()
		{
			string body = NewBody();
			NameValueCollection info = new NameValueCollection();
			info.Add("order", "42");

			// This overload takes the level first and also takes a category and a collection; the
			// two-argument call below leaves the category empty.
			TraceAgent.Write(TraceLevel.Warning, body, "Db", info);
			string uncategorized = NewBody();
			TraceAgent.Write(uncategorized, TraceLevel.Information);

			TraceMessage msg = CapturePublisher.WaitFor("agent", body);
			Assert.Equal(TraceLevel.Warning, msg.Level);
			// The default category fills an empty one only.
			Assert.Equal("Db", msg.Category);
			Assert.Equal("App", CapturePublisher.WaitFor("agent", uncategorized).Category);
			Assert.Equal("42", msg.AdditionalInformation["order"]);
			// The type and method names come from the code that called Write, here this test
			// method.
			Assert.Equal(typeof(TraceAgentTests).FullName, msg.TypeName);
			Assert.Contains("Write_BuildsMessageWithContextAndDefaultCategory", msg.MethodName);
			Assert.Equal(Environment.MachineName, msg.MachineName);
			Assert.Equal(AppDomain.CurrentDomain.FriendlyName, msg.AppDomainName);
		}

		[Fact]
		public void Write_AppliesGlobalAndPublisherFiltersAndSkipsPublisherInOffMode()
		{
			// marker is written last, so waiting for it gives earlier messages time to arrive,
			// assuming messages are published in the order they were written.
			string chattyVerbose = NewBody(), ownVerbose = NewBody(), blockedError = NewBody(), offLevel = NewBody(), marker = NewBody();

			Chatty.Say(TraceLevel.Verbose, chattyVerbose);		// exact type (4) wins over "*" (3)
			TraceAgent.Write(ownVerbose, TraceLevel.Verbose);	// "*" at 3 holds Verbose back
			Blocked.Say(TraceLevel.Error, blockedError);		// global exact type at 0 wins over "*"
			TraceAgent.Write(offLevel, TraceLevel.Off);			// level Off is never published
			TraceAgent.Write(marker, TraceLevel.Information);

			CapturePublisher.WaitFor("agent", marker);
			string[] bodies = CapturePublisher.Messages("agent").Select(m => m.Body).ToArray();
			Assert.Contains(chattyVerbose, bodies);
			Assert.DoesNotContain(ownVerbose, bodies);
			Assert.DoesNotContain(blockedError, bodies);
			Assert.DoesNotContain(offLevel, bodies);
			// The "off" publisher receives nothing at all, even messages that the "agent"
			// publisher accepts.
			Assert.Empty(CapturePublisher.Messages("off"));
		}

		[Fact]
		public void Agent_AnInstanceThatIsCollectedLeavesTracingOn()
		{
			// The instance is created inside a lambda so that no local variable keeps it alive
			// through the collection.
			new Action(() => new TraceAgent())();
			GC.Collect();
			GC.WaitForPendingFinalizers();

			string body = NewBody();
			TraceAgent.Write(body, TraceLevel.Information);
			CapturePublisher.WaitFor("agent", body);
		}

		[Fact]
		public void Manager_DropsMessagesPastMaxQueueSizeAndResumesAtResumeSize_PublishesAgainAfterARestart()
		{
			// A separate, unstarted manager lets writes pile up in its queue. Expected trace: q0
			// to q2 are queued, q3 to q5 are dropped, and once StartWork drains the queue to 0, q6
			// is accepted again.
			TraceManager manager = Helpers.Manager(Helpers.Publisher("Dormelia.Tests.CapturePublisher", "sink", "queue"),
				"maxQueueSize='2' resumeQueueSize='0'", start: false);
			try
			{
				for (int i = 0; i < 6; i++)
					manager.Write(new TraceMessage("q" + i, "", TraceLevel.Error));
				manager.StartWork();
				CapturePublisher.WaitFor("queue", "q2");
				manager.Write(new TraceMessage("q6", "", TraceLevel.Error));
				CapturePublisher.WaitFor("queue", "q6");

				Assert.Equal(new[] { "q0", "q1", "q2", "q6" }, CapturePublisher.Messages("queue").Select(m => m.Body));

				// Stopping and starting again must still leave the manager able to publish, as q7
				// shows.
				manager.EndWork();
				manager.StartWork();
				manager.Write(new TraceMessage("q7", "", TraceLevel.Error));
				CapturePublisher.WaitFor("queue", "q7");
			}
			finally
			{
				// Stops the worker even when an assertion fails.
				manager.EndWork();
			}
		}

		[Fact]
		public void Listener_TurnsTraceAndTraceSourceCallsIntoMessages()
		{
			string line = NewBody(), fail = NewBody(), evt = NewBody();
			// One listener serves both the global Trace listeners and a local TraceSource; only
			// the global list needs cleanup.
			TraceAgentTraceListener listener = new TraceAgentTraceListener();
			TraceSource source = new TraceSource("Billing", SourceLevels.All);
			source.Listeners.Add(listener);
			Trace.Listeners.Add(listener);
			try
			{
				Trace.WriteLine(line, "Ui");
				// A null object is passed over; nothing is published for it.
				Trace.WriteLine((object)null);
				Trace.Write((object)null, "Ui");
				// Fail maps to Error, with the detail text as the category.
				Trace.Fail(fail, "broken");
				// Critical maps to Error. The source name becomes the category, the body is the
				// formatted text, and the event ID and process ID go into the additional
				// information.
				source.TraceEvent(TraceEventType.Critical, 7, "{0} {1}", evt, 1);
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}

			TraceMessage msg = CapturePublisher.WaitFor("agent", line);
			Assert.Equal(TraceLevel.Information, msg.Level);
			Assert.Equal("Ui", msg.Category);

			msg = CapturePublisher.WaitFor("agent", fail);
			Assert.Equal(TraceLevel.Error, msg.Level);
			Assert.Equal("broken", msg.Category);

			msg = CapturePublisher.WaitFor("agent", evt + " 1");
			Assert.Equal(TraceLevel.Error, msg.Level);
			Assert.Equal("Billing", msg.Category);
			Assert.Equal("7", msg.AdditionalInformation["TraceEventId"]);
			Assert.Equal(Process.GetCurrentProcess().Id.ToString(), msg.AdditionalInformation["ProcessId"]);
		}
	}
}
