/*
 * Holds every setting of one trace as a mutable set of settings objects with public getters and
 * setters, which lets XmlSerializer write and read it for templates and trace files. The
 * parameterless constructor fills every section, so a new or freshly deserialized profile starts
 * with no null sections. Clone copies the profile section by section, and callers can change the
 * copy without touching the original.
 */
using System;
using System.ComponentModel;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Dormelia.Diagnostics.TraceMonitor.Messaging;
using Dormelia.Diagnostics.TraceMonitor.Presentation;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	/// <summary>
	/// All settings of one trace: its name, connection, columns, filter rules, message store,
	/// colours, routing and scrolling. Templates and trace files store it as XML.
	/// </summary>
	[Serializable]
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class TraceProfile : ICloneable
	{
		#region private data members
		/// <summary>
		/// Starts empty rather than null; Clone copies the reference.
		/// </summary>
		private string _profileName = "";
		private ConnectionSettings _connectionSettings;
		private ColumnSettings _columnSettings;
		private FilterSettings _filterSettings;
		private MessageStoreSettings _messageStoreSettings;
		private ColorCodingSettings _colorCodingSettings;
		/// <summary>
		/// A new profile routes messages with PassThrough until something sets another value.
		/// </summary>
		private MessageRouting _routing = MessageRouting.PassThrough;
		private bool _autoScroll;
		#endregion

		#region constructor(s)...
		/// <summary>
		/// Creates a profile with empty settings.
		/// </summary>
		public TraceProfile()
		{
			// Without a licence, Validate throws LicenseException. XmlSerializer and Clone also
			// build profiles through this constructor, so loading and copying need a licence too.
			LicenseManager.Validate(typeof(TraceProfile));
			// XmlSerializer calls this constructor before it sets the properties, so a section
			// that is missing from a file keeps these defaults.
			_connectionSettings = new ConnectionSettings();
			_columnSettings = new ColumnSettings();
			_filterSettings = new FilterSettings();
			_messageStoreSettings = new MessageStoreSettings();
			_colorCodingSettings = new ColorCodingSettings();
		}
		#endregion

		#region public properties...
		public string ProfileName
		{
			get { return _profileName; }
			set { _profileName = value; }
		}

		public ConnectionSettings ConnectionSettings
		{
			get { return _connectionSettings; }
			set { _connectionSettings = value; }
		}

		public ColumnSettings ColumnSettings
		{
			get { return _columnSettings; }
			set { _columnSettings = value; }
		}

		public FilterSettings FilterSettings
		{
			get { return _filterSettings; }
			set { _filterSettings = value; }
		}

		public MessageStoreSettings MessageStoreSettings
		{
			get { return _messageStoreSettings; }
			set { _messageStoreSettings = value; }
		}

		public ColorCodingSettings ColorCodingSettings
		{
			get { return _colorCodingSettings; }
			set { _colorCodingSettings = value; }
		}

		public MessageRouting Routing
		{
			get { return _routing; }
			set { _routing = value; }
		}

		public bool AutoScroll
		{
			get { return _autoScroll; }
			set { _autoScroll = value; }
		}
		#endregion

		#region ICloneable Members
		/// <summary>
		/// A deep copy: every settings object is cloned.
		/// </summary>
		public object Clone()
		{
			// Builds five default sections here that the lines below replace with clones.
			TraceProfile profile = new TraceProfile();
			profile.ProfileName = _profileName;
			// Each section's own Clone sets how deep the copy goes. FilterSettings.Clone also
			// copies Dirty, so the copy keeps the original's unsaved state.
			profile.ConnectionSettings = (ConnectionSettings)_connectionSettings.Clone();
			profile.ColumnSettings = (ColumnSettings)_columnSettings.Clone();
			profile.FilterSettings = (FilterSettings)_filterSettings.Clone();
			profile.MessageStoreSettings = (MessageStoreSettings)_messageStoreSettings.Clone();
			profile.ColorCodingSettings = (ColorCodingSettings)_colorCodingSettings.Clone();
			// Routing and AutoScroll are values and are copied as they are.
			profile.Routing = _routing;
			profile.AutoScroll = _autoScroll;
			return profile;
		}
		#endregion
	}
}
