using System;
using System.ComponentModel;
using System.IO;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	/// <summary>
	/// Settings the monitor keeps between runs, in a file of the user's.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class RecentSettings
	{
		private int _recentSequentialNumber = 1;

		public RecentSettings()
		{
			LicenseManager.Validate(typeof(RecentSettings));
		}

		/// <summary>
		/// Number of the next raw message session.
		/// </summary>
		public int RecentSequentialNumber
		{
			get { return _recentSequentialNumber; }
			set { _recentSequentialNumber = value; }
		}

		private static string FileName
		{
			get
			{
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"Dormelia.TraceMonitor"), "RecentSettings.xml");
			}
		}

		/// <summary>
		/// Reads the user's settings; new settings when there are none yet.
		/// </summary>
		public static RecentSettings Load()
		{
			if (!File.Exists(FileName))
				return new RecentSettings();
			return (RecentSettings)FileContainerTemplate.Load(typeof(RecentSettings), FileName);
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			FileContainerTemplate.Save(this, FileName);
		}
	}
}
