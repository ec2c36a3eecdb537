using System;
using System.Linq;
using System.Windows.Forms;
using Dormelia.Diagnostics;
using Dormelia.Diagnostics.TraceMonitor;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.Presentation;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;
using Dormelia.Diagnostics.TraceMonitor.UI;
using Dormelia.Diagnostics.TraceSvrStub;
using Licensing.Core;
using ProtectedStrings;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace Dormelia.Tests
{
	/// <summary>
	/// What the monitor's windows do: trace properties, find, message details, clear and activation.
	/// </summary>
	public class MonitorWindowTests
	{
		/// <summary>
		/// Opens a trace named after the default profile, without the dialog, and hands it the messages as
		/// its connection would.
		/// </summary>
		private static TraceSession OpenTrace(Monitor monitor, string port, params TraceMessage[] messages)
		{
			TraceProfile profile = (TraceProfile)monitor.Controller.DefaultProfile.Clone();
			profile.ProfileName = "Window";
			if (port != null) profile.ConnectionSettings.Port = port;
			TraceSession session = monitor.Controller.NewTrace(profile, false);
			foreach (TraceMessage message in messages)
				session.SessionConnection.OnMessage(null, message);
			return session;
		}

		private static void Properties(Monitor monitor, Action<FrmTraceProperties> edit)
		{
			using (Monitor.Answer<FrmTraceProperties>(d => { edit(d); d._btnOk.PerformClick(); }))
				monitor.Controller.ShowTraceProperties();
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				T found = child as T ?? Find<T>(child);
				if (found != null) return found;
			}
			return null;
		}

		private static string[] Bodies(CtrlListView list)
		{
			// A refill lists in time order, and messages of one tick in any order.
			return list.Grid.Rows.Cast<DataGridViewRow>().Select(r => ((TraceMessage)r.Tag).Body).OrderBy(b => b, StringComparer.Ordinal).ToArray();
		}

		[Fact]
		public void Properties_OkAppliesNameConnectionColumnsFilterAndRollOverToTheSession()
		{
			using (Monitor monitor = new Monitor())
			{
				TraceSession session = OpenTrace(monitor, null,
					new TraceMessage("alpha order", "Orders", TraceLevel.Information),
					new TraceMessage("beta", "Orders", TraceLevel.Warning),
					new TraceMessage("Order gamma", "Billing", TraceLevel.Error));
				CtrlListView list = session.SessionListView;
				ColumnSettings before = session.SessionProfile.ColumnSettings;
				string[] columns = before.SelectedColumns.Cast<ColItem>().Skip(1).Select(c => c.DisplayName)
					.Concat(new[] { ((ColItem)before.AvailableColumns[0]).DisplayName }).ToArray();
				int bodyEquals = session.SessionProfile.FilterSettings.FilterRules.Cast<IFilterRule>().ToList()
					.FindIndex(r => r.AssignedTraceMessageItem == TraceMessageItemType.Body && r.RuleType == FilterRuleType.Equals);

				Properties(monitor, d =>
				{
					d._txtName.Text = "After";
					d._txtHost.Text = "tracehost";
					d._txtPort.Text = "9001";
					d._cmbRouting.SelectedIndex = (int)MessageRouting.SoftFiltered;
					d._chkRollOver.Checked = true;
					d._numRollOverLimit.Value = 3;
					d._lstAvailable.SelectedIndex = 0;
					d.AddSelectedColumn();
					d._lstSelected.SelectedIndex = 0;
					d.RemoveSelectedColumn();
					// Body: the comparison, value, enabled and inverted of one rule.
					DataGridViewRow row = d._gridRules.Rows[bodyEquals];
					row.Cells[1].Value = "Contains";
					row.Cells[2].Value = "order";
					row.Cells[3].Value = true;
					row.Cells[4].Value = true;
				});

				Assert.Equal("After", monitor.Form.TabControl.SelectedTab.Title);
				Assert.Equal("After", session.SessionProfile.ProfileName);
				Assert.Equal("tracehost", session.SessionConnection.Settings.Host);
				Assert.Equal("9001", session.SessionConnection.Settings.Port);
				Assert.Equal(columns, list.Grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
				Assert.Equal(MessageRouting.SoftFiltered, session.ActiveRouting);
				FilterRuleString rule = (FilterRuleString)session.SessionFilter.Settings.FilterRules[bodyEquals];
				Assert.True(rule.Enabled && rule.Inverted && rule.RuleType == FilterRuleType.Contains && rule.ComparisonText == "order");
				// Soft filtering lists what passes the filter and keeps all in the store.
				Assert.Equal(new[] { "Order gamma", "beta" }, Bodies(list));
				Assert.Equal(3, session.SessionStore.Count);
				// After the refill the status bar shows the trace's state again, not the refill progress.
				Assert.Equal(CtrlListView.ConnectionText(ConnectionStatus.Disconnected, session.SessionConnection.Settings), monitor.Form.StatusBarPanel.Text);
				Assert.True(session.SessionStore.Settings.RollOverEnabled);

				// "Apply on existing" drops from the store what the filter refuses.
				Properties(monitor, d => d._chkApplyOnExisting.Checked = true);
				Assert.Equal(new[] { "Order gamma", "beta" }, Bodies(list));
				Assert.Equal(2, session.SessionStore.Count);

				// A lower roll-over limit clears the store at once, and the list with it.
				Properties(monitor, d => d._numRollOverLimit.Value = 1);
				Assert.Equal(0, session.SessionStore.Count);
				Assert.Equal(0, list.RowCount);
				Assert.Equal(1, session.SessionStore.Settings.RollOverLimit);
			}
		}

		[Fact]
		public void Properties_WhileConnected_AreReadOnlyAndChangeNothing()
		{
			using (Monitor monitor = new Monitor())
			{
				TraceSvrHost host = TraceSvrHost.Start(0);
				try
				{
					TraceSession session = OpenTrace(monitor, host.Port.ToString());
					monitor.Controller.StartCurrentTrace();
					Monitor.Pump(() => session.SessionConnection.ConnectionStatus == ConnectionStatus.Connected, "connection");

					bool readOnly = false;
					Properties(monitor, d =>
					{
						readOnly = d._txtName.ReadOnly && !d._cmbRouting.Enabled && !d._btnOkStart.Enabled;
						d._txtName.Text = "Changed";
						d._txtPort.Text = "1";
					});

					Assert.True(readOnly);
					Assert.Equal("Window", monitor.Form.TabControl.SelectedTab.Title);
					Assert.Equal(host.Port.ToString(), session.SessionConnection.Settings.Port);
					Assert.Equal(ConnectionStatus.Connected, session.SessionConnection.ConnectionStatus);
					monitor.Controller.StopCurrentTrace();
				}
				finally
				{
					host.Stop();
				}
			}
		}

		[Fact]
		public void Find_NextAndPrevious_SelectMatchingRows_AndTheEndShowsTheNotice()
		{
			using (Monitor monitor = new Monitor())
			{
				TraceSession session = OpenTrace(monitor, null,
					new TraceMessage("Order 17 received", "Orders", TraceLevel.Information),
					new TraceMessage("Reordering stock", "Orders", TraceLevel.Verbose),
					new TraceMessage("payment for order 19", "Billing", TraceLevel.Error));
				CtrlListView list = session.SessionListView;
				Controller controller = monitor.Controller;
				Func<int> selected = () => list.Grid.SelectedRows.Cast<DataGridViewRow>().Single().Index;
				list.Grid.ClearSelection();

				// Whole words, any case: the middle row holds "order" only inside a word.
				controller.FindText("order", false, true, false);
				Assert.Equal(0, selected());
				controller.FindText("order", false, true, false);
				Assert.Equal(2, selected());
				// Previous, matching case and within words; above it only "Order" is left.
				controller.FindText("order", true, false, true);
				Assert.Equal(1, selected());

				string notice = null;
				using (Monitor.Answer<FrmMessage>(m => { notice = m.Title + ": " + m.Message; m.AcceptButton.PerformClick(); }))
					controller.FindText("order", true, false, true);
				Assert.Equal(Resource.GetString("DIALOG_Notice") + ": " + Resource.GetString("MSG_EndOf_Search"), notice);
				Assert.Equal(1, selected());
			}
		}

		[Fact]
		public void Details_SelectedRowFillsTableAndText_AndClearEmptiesTraceAndDetails()
		{
			using (Monitor monitor = new Monitor())
			{
				TraceMessage message = new TraceMessage("first line\r\nsecond line", "Billing",
					new System.Collections.Specialized.NameValueCollection { { "Customer", "C-7" } }, TraceLevel.Error);
				TraceSession session = OpenTrace(monitor, null, new TraceMessage("other", "Orders", TraceLevel.Information), message);
				CtrlDetails details = Find<CtrlDetails>(monitor.Form);
				ListView table = details.Controls.OfType<ListView>().Single();
				RichTextBox text = details.Controls.OfType<RichTextBox>().Single();

				session.SessionListView.Grid.ClearSelection();
				session.SessionListView.Grid.Rows[1].Selected = true;

				string[][] rows = table.Items.Cast<ListViewItem>()
					.Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();
				// Ten fields, the additional-information heading and its one entry.
				Assert.Equal(12, rows.Length);
				Assert.Equal("Error", rows[1][1]);
				Assert.Equal("Billing", rows[8][1]);
				Assert.Equal("first linesecond line", rows[9][1]);
				Assert.Equal(new[] { "Customer", "C-7" }, rows[11]);
				// The field labels are hidden strings and show the placeholder.
				Assert.All(rows.Take(11), r => Assert.Equal(StringTable.Placeholder, r[0]));
				// The text view's formats are hidden strings too: only the body is there as logged.
				Assert.Contains("first line", text.Text);
				Assert.Contains("second line", text.Text);

				monitor.Controller.ClearCurrentTrace();
				Assert.Equal(0, session.SessionStore.Count);
				Assert.Equal(0, session.SessionListView.RowCount);
				Assert.Equal(0, table.Items.Count);
				Assert.Equal("", text.Text);
			}
		}

		/// <summary>
		/// Tries an activation in a domain of its own: under the test host, the web services client that
		/// activation builds leaves the domain reading the host's configuration in place of the tests'.
		/// </summary>
		private sealed class Activation : MarshalByRefObject
		{
			public string Refusal(string key)
			{
				Monitor.Grant(LicenseState.Licensed);
				b.LicenseData before = LicenseManager2.GetLicenseData();
				string error;
				using (FrmEnterKey form = new FrmEnterKey())
					Assert.False(form.Activate(key, out error));
				Assert.Same(before, LicenseManager2.GetLicenseData());
				Assert.Equal(LicenseState.Licensed, before.State);
				return error;
			}
		}

		[Fact]
		public void EnterKey_ServiceUnreachable_ShowsWhyAndLeavesTheLicenceUnchanged()
		{
			AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
			AppDomain domain = AppDomain.CreateDomain("activation", null, setup);
			Activation activation = (Activation)domain.CreateInstanceAndUnwrap(typeof(Activation).Assembly.FullName, typeof(Activation).FullName);
			Assert.False(string.IsNullOrEmpty(activation.Refusal("ABCD-EFGH-1234")));
		}
	}
}
