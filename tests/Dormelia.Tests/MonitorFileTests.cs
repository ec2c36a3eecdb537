/*
 * Tests the trace monitor's file handling through its Controller: saving and reopening traces and
 * templates, loading raw text-publisher files on a worker, error dialogs for broken files, and the
 * save prompts when traces close. A modal dialog holds the test thread in its own message loop.
 * Answer therefore starts a Windows Forms timer whose ticks run inside that loop and respond as a
 * user would. Controls and Click find buttons by their text anywhere in the nested control tree.
 * NewTrace opens a tab from a clone of the default profile and a filled store, and RawFile writes
 * real messages through a TraceManager with the text file publisher.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dormelia.Diagnostics;
using Dormelia.Diagnostics.TraceMonitor;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.Messaging;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;
using Dormelia.Diagnostics.TraceMonitor.UI;
using Xunit;
using Timer = System.Windows.Forms.Timer;
using TraceLevel = Dormelia.Diagnostics.TraceLevel;

namespace Dormelia.Tests
{
	public class MonitorFileTests
	{
		/// <summary>
		/// Answers each modal dialog that opens, from a timer, as a user would; "seen" gets its title.
		/// </summary>
		private static Timer Answer(List<string> seen, Action<Form> answer)
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				// The Tag marks a dialog as answered, so a dialog still open on a later tick is
				// not handled twice. The main window is not modal, so it is never picked.
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.Tag == null);
				if (form == null) return;
				form.Tag = "answered";
				seen.Add(form.Text);
				answer(form);
			};
			timer.Start();
			return timer;
		}

		private static void Click(Form form, string text)
		{
			// First throws when no button has this text, which fails the test instead of leaving
			// the dialog open.
			Controls(form).OfType<Button>().First(b => b.Text == text).PerformClick();
		}

		private static IEnumerable<Control> Controls(Control parent)
		{
			// Walks depth-first, giving each child before its own descendants, so buttons nested
			// in panels are found too.
			foreach (Control child in parent.Controls)
				foreach (Control c in new[] { child }.Concat(Controls(child)))
					yield return c;
		}

		private static TraceSession NewTrace(Controller c, string name, params TraceMessage[] messages)
		{
			// Cloning leaves the controller's default profile unchanged while the name is set. The
			// empty string passed below is the file name the new session starts with, as the save
			// test checks.
			TraceProfile profile = (TraceProfile)c.DefaultProfile.Clone();
			profile.ProfileName = name;
			MessageStore store = new MessageStore(profile.MessageStoreSettings);
			foreach (TraceMessage message in messages)
				store.Add(message);
			return c.NewTrace(profile, store, "", false, false);
		}

		private static string NewFile(string extensionKey)
		{
			// The extension comes from the same resource key the monitor uses, so the file is
			// taken as a trace, raw or template file.
			return Path.Combine(Helpers.NewFolder(), "f." + Resource.GetString(extensionKey));
		}

		[Fact]
		public void Trace_SavedAndOpened_ComesBackWithItsProfileAndMessages()
		{
			string file = NewFile("AT_Trace_File_Extension");
			using (Monitor m = new Monitor())
			{
				Controller c = m.Controller;
				TraceMessage error = Helpers.Message("failed", TraceLevel.Error);
				TraceSession saved = NewTrace(c, "Orders", Helpers.Message("booked"), error);
				TraceProfile p = saved.SessionProfile;
				p.ConnectionSettings.Port = "9100";
				// Each profile area is changed, so the XML comparison after reopening covers
				// connection, columns, colours, store, routing, scrolling and filters.
				p.ColumnSettings.MoveAvailToSel(0);
				p.ColorCodingSettings.BackgroundColorError = Color.Orange;
				p.MessageStoreSettings.RollOverLimit = 50;
				p.Routing = MessageRouting.PassThrough;
				p.AutoScroll = true;
				FilterRuleCollection rules = p.FilterSettings.FilterRules;
				rules.Clear();
				// One rule of each kind (string, number, level, date), so each rule type is
				// written and read back.
				rules.Add(new FilterRuleString(TraceMessageItemType.Category, FilterRuleType.Contains, "ord", false, false, true));
				rules.Add(new FilterRuleNumber(TraceMessageItemType.ProcessId, FilterRuleType.GreaterThan, 7, false, false));
				rules.Add(new FilterRuleLevel(TraceMessageItemType.Level, FilterRuleType.SmallerThan, TraceLevel.Warning, true, false));
				rules.Add(new FilterRuleDate(TraceMessageItemType.TimeStamp, FilterRuleType.GreaterThan, FilterRuleDateDetail.Minute, new DateTime(2020, 5, 1, 8, 30, 0), false, false));
				// Dirty is set by hand so the check after SaveTrace shows that saving clears it.
				p.FilterSettings.Dirty = true;

				Assert.True(c.SaveTrace(file));
				Assert.Equal(file, saved.SessionFileName);
				Assert.False(p.FilterSettings.Dirty || saved.SessionStore.Dirty);
				// Comments between the messages, as a hand edit leaves them, are passed over.
				File.WriteAllText(file, File.ReadAllText(file).Replace("</TraceMessage>", "</TraceMessage><!-- note -->"));
				// FromFile runs on a task with a 10 s limit, so a reader that stalls on the
				// inserted comments fails the test instead of hanging it.
				Assert.True(Task.Run(() => FileContainerTrace.FromFile(file)).Wait(10000), "the message list was read to its end");

				Assert.True(c.OpenTrace(file));
				TraceSession opened = c.SelectedTraceSession;
				Assert.NotSame(saved, opened);
				// The tab title comes from the profile name stored in the file.
				Assert.Equal("Orders", m.Form.TabControl.SelectedTab.Title);
				Assert.Equal(file, opened.SessionFileName);
				// As saved, dirty flags included: closing it does not ask to save.
				Assert.Equal(Monitor.Xml(p), Monitor.Xml(opened.SessionProfile));
				Assert.False(opened.SessionStore.Dirty);
				Assert.Equal(2, opened.SessionListView.RowCount);
				// Looked up by MessageID, which survives the round trip. The body, level and both
				// context values must come back unchanged.
				TraceMessage back = (TraceMessage)opened.SessionStore[error.MessageID];
				Assert.Equal(new object[] { "failed", TraceLevel.Error, "42", "alice" },
					new object[] { back.Body, back.Level, back.AdditionalInformation["order"], back.AdditionalInformation["user"] });
			}
		}

		[Fact]
		public void SaveTrace_AFailedWriteShowsTheSaveError_ATraceWithoutNameIsRefused()
		{
			List<string> seen = new List<string>();
			using (Monitor m = new Monitor())
			using (Answer(seen, f => f.Close()))
			{
				TraceSession session = NewTrace(m.Controller, "t", Helpers.Message("x"));
				// The "missing" folder is never created, so the write fails. Answer closes the
				// error dialog, SaveTrace returns false, and the session keeps its dirty store and
				// empty file name.
				Assert.False(m.Controller.SaveTrace(Path.Combine(Helpers.NewFolder(), "missing", "f.trace")));
				Assert.Equal(new[] { Resource.GetString("MSG_Error_SaveTrace_Heading") }, seen);
				Assert.True(session.SessionStore.Dirty);
				Assert.Equal("", session.SessionFileName);

				session.SessionFileName = null;
				Assert.False(m.Controller.SaveTrace(false));
				// Lets pending messages run before checking that no second dialog was recorded for
				// the trace without a name.
				Application.DoEvents();
				Assert.Single(seen);
			}
		}

		[Fact]
		public void Template_SavedInTheTemplateFolder_IsListedAndOpensThroughTheProperties()
		{
			// A unique name, because the template goes into the controller's template folder,
			// which is shared between runs.
			string name = "t" + Guid.NewGuid().ToString("N");
			List<string> seen = new List<string>();
			using (Monitor m = new Monitor())
			{
				Controller c = m.Controller;
				TraceProfile profile = NewTrace(c, "Tpl").SessionProfile;
				profile.ConnectionSettings.Port = "9200";
				profile.FilterSettings.Dirty = true;
				// The save dialog starts in the template folder: only the name is typed.
				using (Answer(seen, f => { Controls(f).First(x => x.GetType() == typeof(ComboBox) && x.Text == "").Text = name; Click(f, "Save"); }))
					Assert.True(c.SaveTemplate());
				Assert.False(profile.FilterSettings.Dirty);
				// The path the controller is expected to have written: its template folder, the
				// typed name and the template extension.
				string path = Path.Combine(c.TemplateFileDirectory, name + "." + Resource.GetString("AT_Template_File_Extension"));
				Assert.Contains(path, c.GetRecentTemplateFiles());

				// Opening a template shows the trace properties dialog; pressing OK creates the
				// trace.
				using (Answer(seen, f => ((FrmTraceProperties)f)._btnOk.PerformClick()))
					c.OpenFile(path);
				// Deleted by hand, since the template folder outlives the test.
				File.Delete(path);
				// One save dialog and one properties dialog.
				Assert.Equal(2, seen.Count);
				TraceSession opened = c.SelectedTraceSession;
				Assert.Equal("Tpl", m.Form.TabControl.SelectedTab.Title);
				Assert.Equal(Monitor.Xml(profile), Monitor.Xml(opened.SessionProfile));
				// A template carries only the profile, so the new trace starts with an empty
				// store.
				Assert.Empty(opened.SessionStore);
			}
		}

		private static string RawFile(params TraceMessage[] messages)
		{
			string file = NewFile("AT_RawMessage_File_Extension");
			TraceManager manager = Helpers.Manager(Helpers.Publisher("Dormelia.Diagnostics.Publishers.TraceTextFilePublisher", "filename", file));
			try
			{
				foreach (TraceMessage message in messages)
					manager.Write(message);
				// Waits until the file holds the last message's ID. It reads with
				// FileShare.ReadWrite because the publisher may still have the file open.
				string last = messages.Last().MessageID.ToString();
				Helpers.WaitUntil(() =>
				{
					if (!File.Exists(file)) return false;
					using (StreamReader r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
						return r.ReadToEnd().Contains(last);
				}, "messages in " + file);
			}
			finally
			{
				// In finally, so the manager ends its work even when the wait times out.
				manager.EndWork();
			}
			return file;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void RawFile_OfTheTextFilePublisher_FillsANewTabOnAWorker_CancelStopsIt(bool cancel)
		{
			string file = RawFile(Helpers.Message("one"), Helpers.Message("two", TraceLevel.Error), Helpers.Message("three"));
			List<string> seen = new List<string>();
			using (Monitor m = new Monitor())
			using (Answer(seen, f => f.Close()))
			{
				Controller c = m.Controller;
				// Read before opening: the raw tab is titled with this number, and the counter
				// then moves up by one.
				int number = c.RecentSettings.RecentSequentialNumber;
				List<string> status = new List<string>();
				m.Form.StatusBarPanel.TextChanged += delegate { status.Add(m.Form.StatusBarPanel.Text); };
				// The status strip holds a single ToolStripButton, the cancel button, which is
				// shown only while a load runs.
				ToolStripItem cancelButton = m.Form.StatusBarPanel.Owner.Items.OfType<ToolStripButton>().Single();

				c.OpenFile(file);
				TraceSession session = c.SelectedTraceSession;
				Assert.Equal("AT_Session_Raw_Title" + number, m.Form.TabControl.SelectedTab.Title);
				Assert.True(cancelButton.Available);
				Assert.False(m.Form.MainMenuStrip.Enabled);
				// The worker waits for the window to show each count, so a cancel now stops it early.
				c.CancelOperation = cancel;
				// The load counts as done once the menu is enabled, the grid is shown and
				// CancelOperation is false again. When cancel is true, that last part needs the
				// worker to clear the flag.
				Monitor.Pump(() => m.Form.MainMenuStrip.Enabled && session.SessionListView.Grid.Visible && !c.CancelOperation, "raw file loaded");

				Assert.Empty(seen);
				Assert.False(cancelButton.Available);
				Assert.Equal(number + 1, c.RecentSettings.RecentSequentialNumber);
				if (cancel)
				{
					// A cancelled load may keep at most one of the three messages, and none of
					// them reach the grid.
					Assert.InRange(session.SessionStore.Count, 0, 1);
					Assert.Equal(0, session.SessionListView.RowCount);
					return;
				}
				// While refilling, the status text gives the count of 3 and the file path.
				Assert.Contains(Resource.FormatString("SB_Refilling_File", 3, file), status);
				Assert.Equal(3, session.SessionListView.RowCount);
				TraceMessage two = session.SessionStore.Values.Cast<TraceMessage>().Single(x => x.Body == "two");
				Assert.Equal(new object[] { TraceLevel.Error, "42" }, new object[] { two.Level, two.AdditionalInformation["order"] });
			}
		}

		[Fact]
		public void OpenFile_BrokenOrUnknownFiles_ShowTheirErrors()
		{
			string raw = NewFile("AT_RawMessage_File_Extension");
			// One good message, then one with a mismatched end tag. Loading keeps the first and
			// reports the second.
			File.WriteAllText(raw, Helpers.Message("fine").ToXmlString() + "<TraceMessage><Body>x</Bod></TraceMessage>");
			string trace = NewFile("AT_Trace_File_Extension");
			// The trace file ends right after the opening Profile tag.
			File.WriteAllText(trace, "<FileContainerTrace><Profile>");
			List<string> seen = new List<string>();
			string text = null;
			using (Monitor m = new Monitor())
			using (Answer(seen, f => { text = (f as FrmMessage)?.Message; f.Close(); }))
			{
				Controller c = m.Controller;
				c.OpenFile(raw);
				Monitor.Pump(() => m.Form.MainMenuStrip.Enabled && seen.Count == 1, "raw load failure");
				// The message is formatted with an empty detail, so only the fixed text before the
				// parser's own error is compared.
				Assert.StartsWith(Resource.FormatString("MSG_Failure_Load_RawMessage_SpecificError", raw, ""), text);
				// The good message was kept in the new tab.
				Assert.Single(c.SelectedTraceSession.SessionStore);

				Assert.False(c.OpenTrace(trace));
				Assert.Equal(Resource.GetString("MSG_Error_OpenTrace_Heading"), seen[1]);

				// .txt is not a known extension, so no tab is added and only the raw tab remains.
				c.OpenFile(Path.ChangeExtension(trace, "txt"));
				Assert.Equal(Resource.GetString("MSG_Error_OpenFileExtension_Heading"), seen[2]);
				Assert.Equal(1, m.Form.TabControl.TabPages.Count);
			}
		}

		[Fact]
		public void Close_AsksToSave_YesSavesNoDropsCancelKeeps_CloseAllOffersNoToAll()
		{
			string file = NewFile("AT_Trace_File_Extension");
			List<string> seen = new List<string>();
			string answer = null;
			using (Monitor m = new Monitor())
			using (Answer(seen, f => Click(f, Resource.GetString(answer))))
			{
				Controller c = m.Controller;
				TraceSession saved = NewTrace(c, "1", Helpers.Message("a"));
				Assert.True(c.SaveTrace(file));
				// Adding a message after the save makes this trace dirty again, so closing it
				// asks.
				saved.SessionStore.Add(Helpers.Message("b"));
				TraceSession second = NewTrace(c, "2", Helpers.Message("c"));
				TraceSession third = NewTrace(c, "3", Helpers.Message("d"));

				// answer is a resource key read when the tick fires, so changing it between steps
				// changes which button is clicked. Cancel keeps all three tabs.
				answer = "FrmMessage.btnCancel.Text";
				Assert.False(c.CloseTrace());
				Assert.Equal(3, m.Form.TabControl.TabPages.Count);

				// A tab is selected through the list view's parent, which is the tab page holding
				// it.
				m.Form.TabControl.SelectedTab = (Crownwood.Magic.Controls.TabPage)second.SessionListView.Parent;
				answer = "FrmMessage.btnNo.Text";
				Assert.True(c.CloseTrace());
				Assert.Same(third, c.SelectedTraceSession);
				Assert.True(third.SessionListView.Visible);

				m.Form.TabControl.SelectedTab = (Crownwood.Magic.Controls.TabPage)saved.SessionListView.Parent;
				answer = "FrmMessage.btnYes.Text";
				Assert.True(c.CloseTrace());
				// Yes saves to the trace's own file, which then holds both a and b.
				Assert.Equal(2, FileContainerTrace.FromFile(file).Store.Count);

				NewTrace(c, "4", Helpers.Message("e"));
				answer = "FrmMessage.btnNoToAll.Text";
				Assert.True(c.CloseAllTraces());
				Assert.Equal(0, m.Form.TabControl.TabPages.Count);
				// Four prompts in all: one for each single close, and only one for CloseAllTraces
				// even though two traces were left.
				Assert.Equal(4, seen.Count);
			}
		}
	}
}
