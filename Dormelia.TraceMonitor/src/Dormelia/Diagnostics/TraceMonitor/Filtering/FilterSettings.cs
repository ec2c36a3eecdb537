using System;
using System.ComponentModel;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// The filter rules of a trace profile.
	/// </summary>
	[Serializable]
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class FilterSettings : ICloneable
	{
		private FilterRuleCollection _filterRules;
		private bool _dirty;

		public FilterSettings()
		{
			LicenseManager.Validate(typeof(FilterSettings));
			_filterRules = new FilterRuleCollection();
		}

		public FilterRuleCollection FilterRules
		{
			get { return _filterRules; }
			set { _filterRules = value; }
		}

		/// <summary>
		/// True while at least one rule is enabled.
		/// </summary>
		public bool FilteringEnabled
		{
			get { return _filterRules.FilteringEnabled; }
		}

		/// <summary>
		/// Set by whoever changes the rules; Clone carries it over.
		/// </summary>
		public bool Dirty
		{
			get { return _dirty; }
			set { _dirty = value; }
		}

		public object Clone()
		{
			FilterSettings settings = new FilterSettings();
			settings.FilterRules = (FilterRuleCollection)_filterRules.Clone();
			settings.Dirty = _dirty;
			return settings;
		}
	}
}
