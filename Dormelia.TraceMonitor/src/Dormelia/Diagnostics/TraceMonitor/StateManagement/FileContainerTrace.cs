using System;
using System.ComponentModel;
using Dormelia.Diagnostics.TraceMonitor.Messaging;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	/// <summary>
	/// A trace file: the trace profile and its stored messages as XML.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FileContainerTrace
	{
		private TraceProfile _profile;
		private MessageStore _store;

		public FileContainerTrace()
		{
			LicenseManager.Validate(typeof(FileContainerTrace));
		}

		public FileContainerTrace(TraceProfile profile, MessageStore store)
		{
			LicenseManager.Validate(typeof(FileContainerTrace));
			_profile = profile;
			_store = store;
		}

		public TraceProfile Profile
		{
			get { return _profile; }
			set { _profile = value; }
		}

		public MessageStore Store
		{
			get { return _store; }
			set { _store = value; }
		}

		public void SaveToFile(string fileName)
		{
			FileContainerTemplate.Save(this, fileName);
		}

		public static FileContainerTrace FromFile(string fileName)
		{
			FileContainerTrace container = (FileContainerTrace)FileContainerTemplate.Load(typeof(FileContainerTrace), fileName);

			// The file holds the dirty flags as they stood while it was written; a trace just read
			// from it has no unsaved changes.
			TraceProfile profile = container.Profile;
			profile.ColumnSettings.Dirty = profile.ConnectionSettings.Dirty = profile.FilterSettings.Dirty = profile.MessageStoreSettings.Dirty = false;
			return container;
		}
	}
}
