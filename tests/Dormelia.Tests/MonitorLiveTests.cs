/*
 * Drives the monitor window against a trace server hosted in the test process. A trace is opened
 * through the properties dialog and connects, and published messages reach the list and store
 * according to each routing mode. The test then checks roll-over, auto-scroll, and what the trace
 * shows once the server stops. A second test points a trace at a port where nothing answers and
 * checks the error dialog, both on start and on a retry.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dormelia.Diagnostics;
using Dormelia.Diagnostics.Publishers;
using Dormelia.Diagnostics.TraceMonitor;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;
using Dormelia.Diagnostics.TraceMonitor.UI;
using Dormelia.Diagnostics.TraceSvrStub;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace Dormelia.Tests
{
	public class MonitorLiveTests
	{
		[Fact]
		public void LiveTrace_ListsPublishedMessagesByRouting_RollsOverScrollsAndSeesTheServerGo()
		{
			using (Monitor monitor = new Monitor())
			{
				Controller controller = monitor.Controller;
				// The host is started with port 0, and the port it ends up on is read back from
				// host.Port for the dialog.
				TraceSvrHost host = TraceSvrHost.Start(0);
				string port = host.Port.ToString();

				// Cancel opens nothing.
				TraceProfile shown = null;
				// Answer arms a timer before NewTrace opens its modal dialog. The timer's tick
				// finds the form, keeps its profile and presses Cancel, so NewTrace returns null
				// and no tab opens.
				using (Monitor.Answer<FrmTraceProperties>(d => { shown = d.Profile; d.CancelButton.PerformClick(); }))
					Assert.Null(controller.NewTrace());
				Assert.Equal(0, monitor.Form.TabControl.TabPages.Count);
				// The dialog edits a copy of the default profile, not the default itself, yet the
				// copy carries the same port.
				Assert.NotSame(controller.DefaultProfile, shown);
				Assert.Equal(controller.DefaultProfile.ConnectionSettings.Port, shown.ConnectionSettings.Port);

				// "OK and start" opens a tab named after the profile and connects.
				TraceSession session;
				using (Monitor.Answer<FrmTraceProperties>(d =>
				{
					d._txtName.Text = "Live";
					d._txtHost.Text = "127.0.0.1";
					d._txtPort.Text = port;
					// The cast relies on the routing combo listing its entries in MessageRouting
					// order.
					d._cmbRouting.SelectedIndex = (int)MessageRouting.PassThrough;
					d._btnOkStart.PerformClick();
				}))
					session = controller.NewTrace();
				CtrlListView list = session.SessionListView;
				Assert.Equal("Live", monitor.Form.TabControl.SelectedTab.Title);
				Assert.Equal(ConnectionStatus.Connected, session.SessionConnection.ConnectionStatus);
				// One connected trace shows a connection count of 1 in the status bar.
				Assert.Equal(Resource.FormatString("SB_Connection_Count", 1), monitor.Form.StatusBarPanelConnections.Text);
				Assert.StartsWith(Resource.FormatString("LV_Status_Connected", "127.0.0.1", port), list.StatusText);

				// A witness after the routing chain counts what the connection hands on.
				int arrived = 0, published = 0;
				// The handler and the pump both touch the counter, hence Interlocked.Increment
				// here and Volatile.Read in send.
				TraceMessageReceivedEventHandler witness = (s, e) => Interlocked.Increment(ref arrived);
				// Removing the witness before adding it keeps it subscribed exactly once, however
				// often route runs. Adding it after ImplementRouting places it after the routing
				// handlers.
				Action<MessageRouting> route = routing =>
				{
					session.SessionProfile.Routing = routing;
					session.ImplementRouting();
					session.SessionConnection.MessageReceived -= witness;
					session.SessionConnection.MessageReceived += witness;
				};
				Action<TraceLevel> send = level =>
				{
					// published++ numbers the bodies ("Error 0", "Warning 1", ...). The pump then
					// waits until the witness has counted that many, so send returns only after
					// its message went through the connection.
					new TraceSvrPublisher().Publish(Helpers.Message(level + " " + published++, level), new NameValueCollection { { "url", host.Url } });
					Monitor.Pump(() => Volatile.Read(ref arrived) == published, "message " + published);
				};
				// rows is what the list shows and stored what the store keeps; the list is polled,
				// the store checked once it has caught up.
				Action<int, int> expect = (rows, stored) =>
				{
					Monitor.Pump(() => list.RowCount == rows, rows + " rows");
					Assert.Equal(stored, session.SessionStore.Count);
				};
				Action sendThree = () => { send(TraceLevel.Error); send(TraceLevel.Warning); send(TraceLevel.Information); };
				route(MessageRouting.PassThrough);

				// Pass-through lists and stores all three messages: 3 rows, 3 stored.
				sendThree();
				expect(3, 3);
				Assert.Equal(session.SessionProfile.ColumnSettings.SelectedColumns.Count, list.Grid.Columns.Count);
				Assert.Contains("Error 0", list.Grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
				Assert.Equal(session.SessionProfile.ColorCodingSettings.BackgroundColorError, list.Grid.Rows[0].DefaultCellStyle.BackColor);
				Assert.Equal(session.SessionProfile.ColorCodingSettings.BackgroundColorWarning, list.Grid.Rows[1].DefaultCellStyle.BackColor);
				Assert.EndsWith(Resource.FormatString("LV_Status_Message_Count", 3, 3), list.StatusText);

				// One enabled rule: level equals Error.
				FilterRuleLevel errors = session.SessionFilter.Settings.FilterRules.OfType<FilterRuleLevel>().First(r => r.RuleType == FilterRuleType.Equals);
				errors.ComparisonLevel = TraceLevel.Error;
				errors.Enabled = true;

				// Soft filtering stores all three but lists only the Error: 4 rows, 6 stored. Hard
				// filtering then keeps only the Error in both: 5 and 7. Disabled routing keeps
				// nothing, so the counts stay 5 and 7.
				route(MessageRouting.SoftFiltered);
				sendThree();
				expect(4, 6);
				route(MessageRouting.HardFiltered);
				sendThree();
				expect(5, 7);
				route(MessageRouting.Disabled);
				sendThree();
				expect(5, 7);

				// Roll-over: the store empties when the limit is passed, and the list follows.
				route(MessageRouting.PassThrough);
				// With a limit of 8 and 7 stored, the eighth message fits: 6 rows, 8 stored. The
				// ninth passes the limit, so the store empties and holds just that message: 1 and
				// 1.
				session.SessionStore.Settings.RollOverEnabled = true;
				session.SessionStore.Settings.RollOverLimit = 8;
				send(TraceLevel.Information);
				expect(6, 8);
				send(TraceLevel.Information);
				expect(1, 1);

				// Auto-scroll keeps the last message in view.
				session.SessionStore.Settings.RollOverEnabled = false;
				controller.SetAutoScroll(true);
				// Forty Verbose messages after the one left by the roll-over make 41 rows. Row 40
				// is the last and must become displayed.
				for (int i = 0; i < 40; i++) send(TraceLevel.Verbose);
				expect(41, 41);
				Monitor.Pump(() => list.Grid.Rows[40].Displayed, "last row in view");

				// With a ping interval set, a server that goes away turns the trace to Disconnected.
				host.Stop();
				// Status, status bar text and connection count are polled in one condition, so the
				// wait lasts until each has changed.
				Monitor.Pump(() => session.SessionConnection.ConnectionStatus == ConnectionStatus.Disconnected &&
					monitor.Form.StatusBarPanel.Text == Resource.FormatString("LV_Status_Disconnected", "127.0.0.1", port) &&
					monitor.Form.StatusBarPanelConnections.Text == Resource.FormatString("SB_Connection_Count", 0), "disconnected status");
				Assert.StartsWith(Resource.FormatString("LV_Status_Disconnected", "127.0.0.1", port), list.StatusText);
			}
		}

		[Fact]
		public void Start_WithNoServerAtHostAndPort_ShowsTheConnectionErrorWithThem()
		{
			// Helpers.FreePort supplies the port, and the test expects nothing to answer there.
			string port = Helpers.FreePort().ToString();
			string expected = Resource.FormatString("MSG_Error_Connection_Detail", "127.0.0.1", port);
			using (Monitor monitor = new Monitor())
			{
				string message = null, detail = null;
				// Records the dialog's message and detail and closes it with OK.
				Action<FrmMessage> close = m => { message = m.Message; detail = m.Detail; m.DialogResult = DialogResult.OK; };

				// New trace, "OK and start".
				TraceSession session;
				// Two timers are armed: one answers the properties dialog, the other the error
				// message raised by the failed connect.
				using (Monitor.Answer<FrmTraceProperties>(d => { d._txtHost.Text = "127.0.0.1"; d._txtPort.Text = port; d._btnOkStart.PerformClick(); }))
				using (Monitor.Answer(close))
					session = monitor.Controller.NewTrace();
				Assert.Equal(expected, message);
				Assert.Equal(ConnectionStatus.Disconnected, session.SessionConnection.ConnectionStatus);
				Assert.Equal(Resource.FormatString("LV_Status_Disconnected", "127.0.0.1", port), monitor.Form.StatusBarPanel.Text);
				Assert.Equal(Resource.FormatString("SB_Connection_Count", 0), monitor.Form.StatusBarPanelConnections.Text);

				// Trace > Start tries again: a new attempt, not "already connected".
				message = null;
				using (Monitor.Answer(close))
					monitor.Controller.StartCurrentTrace();
				Assert.Equal(expected, message);
				Assert.Contains("Error connecting to specified host/port", detail);
				Assert.Equal(ConnectionStatus.Disconnected, session.SessionConnection.ConnectionStatus);
			}
		}
	}
}
