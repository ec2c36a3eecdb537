using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Dormelia.Diagnostics.TraceMonitor;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;
using Dormelia.Diagnostics.TraceMonitor.UI;
using Licensing.Core;

namespace Dormelia.Tests
{
	/// <summary>
	/// Starts the Trace Monitor behind its licence check, as a test's own call.
	/// </summary>
	internal sealed class Monitor : IDisposable
	{
		public readonly FrmMain Form;

		public Monitor()
		{
			Grant(LicenseState.Licensed);
			// A control touched from a worker's thread throws, as Windows Forms does under a debugger.
			Control.CheckForIllegalCrossThreadCalls = true;
			Form = new FrmMain();
			Form.Show();
			Application.DoEvents();
		}

		public Controller Controller
		{
			get { return Form.Controller; }
		}

		public static void Grant(LicenseState state)
		{
			LicenseManager2.SetLicenseData(new b.LicenseData { State = state });
		}

		/// <summary>
		/// Waits, pumping the window's messages, until the condition holds.
		/// </summary>
		public static void Pump(Func<bool> condition, string what, int timeoutMs = 15000)
		{
			DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (!condition())
			{
				if (DateTime.UtcNow > end) throw new TimeoutException("timed out waiting for " + what);
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Answers the first open form of type T from a timer, as a user would answer a modal dialog.
		/// </summary>
		public static System.Windows.Forms.Timer Answer<T>(Action<T> answer) where T : Form
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (form == null) return;
				timer.Stop();
				answer(form);
			};
			timer.Start();
			return timer;
		}

		public static string Xml(TraceProfile profile)
		{
			StringWriter writer = new StringWriter();
			new XmlSerializer(typeof(TraceProfile)).Serialize(writer, profile);
			return writer.ToString();
		}

		/// <summary>
		/// Closes every trace without asking to save, then the window and its channels.
		/// </summary>
		public void Dispose()
		{
			for (TraceSession session = Controller.SelectedTraceSession; session != null; session = Controller.SelectedTraceSession)
			{
				TraceProfile profile = session.SessionProfile;
				profile.ColumnSettings.Dirty = profile.ConnectionSettings.Dirty = profile.FilterSettings.Dirty = profile.MessageStoreSettings.Dirty = false;
				session.SessionStore.Dirty = false;
				Controller.CloseTrace();
			}
			Controller.UnregisterChannels();
			Form.Dispose();
			Grant(LicenseState.NotChecked);
		}
	}
}
