/*
 * Checks that the controller refuses to be built under an unchecked or expired licence. It also
 * checks that opening the monitor writes the default trace template and loads it as the default
 * profile. Finally it checks that the main window comes up with its tabs and status bar.
 */
using System.ComponentModel;
using System.Configuration;
using System.IO;
using Dormelia.Diagnostics.TraceMonitor;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.StateManagement;
using Dormelia.Diagnostics.TraceMonitor.UI;
using Xunit;

namespace Dormelia.Tests
{
	public class MonitorStartTests
	{
		[Fact]
		public void Controller_WithoutLicence_IsRefused()
		{
			Monitor.Grant(LicenseState.NotChecked);
			Assert.Throws<LicenseException>(() => new Controller(null));
			Monitor.Grant(LicenseState.EvaluationExpired);
			Assert.Throws<LicenseException>(() => new Controller(null));
		}

		[Fact]
		public void Start_WritesTheDefaultTemplateAndOpensTheMainWindow()
		{
			Monitor.Grant(LicenseState.Licensed);
			// The template is deleted first, so opening the monitor has to write it anew. Its file
			// name comes from the DefaultTraceTemplate app setting.
			string template = Path.Combine(new Controller(null).TemplateFileDirectory, ConfigurationManager.AppSettings["DefaultTraceTemplate"]);
			File.Delete(template);
			using (Monitor monitor = new Monitor())
			{
				Assert.True(File.Exists(template));
				TraceProfile saved = FileContainerTemplate.FromFile(template).Profile;
				// Profiles are compared as serialized XML: the saved template must match both a
				// freshly built profile and the controller's default profile.
				Assert.Equal(Monitor.Xml(monitor.Controller.BuildNewProfile()), Monitor.Xml(saved));
				Assert.Equal(Monitor.Xml(saved), Monitor.Xml(monitor.Controller.DefaultProfile));
				Assert.Equal(1, monitor.Controller.RecentSettings.RecentSequentialNumber);
				Assert.NotNull(monitor.Form.TabControl);
				Assert.True(monitor.Form.StatusBarPanel.Owner.Visible);
				// The splash shows the product version that About shows.
				using (FrmSplash splash = new FrmSplash(monitor.Controller))
				using (FrmAbout about = new FrmAbout(monitor.Controller))
					Assert.Equal(about.Controls["lblProductVersion"].Text, splash.Controls["lblProductVersion"].Text);
			}
		}
	}
}
