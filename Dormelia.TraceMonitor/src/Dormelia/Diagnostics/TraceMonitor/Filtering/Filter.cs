using System.ComponentModel;
using System.Runtime.CompilerServices;
using Dormelia.Diagnostics.TraceMonitor;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a Connectivity message filter.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class Filter
	{
		FilterSettings _filterSettings;
		//=====================================================================================================//
		/// <summary>
		/// Default contructor, settings are initialized with default settings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Filter()
		{
			// The license check runs before any field is set, so a failed check throws and no
			// Filter is created.
			LicenseManager.Validate(typeof(Filter));
			
			_filterSettings = new FilterSettings();
		}
		//=====================================================================================================//
		/// <summary>
		/// Contructor with user provided settings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Filter(FilterSettings filterSettings)
		{
			LicenseManager.Validate(typeof(Filter));
			
			// The settings object is kept as given, not copied, and null is not rejected; a null
			// here makes every incoming message throw in the handler.
			_filterSettings = filterSettings;
		}
		/// <summary>
		/// Signals the arrival of a message that passed the filter.
		/// </summary>
		public event TraceMessagePassedFilterEventHandler MessagePassedFilter;
		//=====================================================================================================//
		/// <summary>
		/// Handles incomming events and starts evaluation of the message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncomingMessageReceivedHandler(object sender, TraceMessageEventArgs args)
		{
			   // Only enabled rules are checked, and with no enabled rules every message passes.
			   if(Settings.FilterRules.RulesSatisfied(args.Message))
				OnMessage(this,args.Message);
		}
		//=====================================================================================================//
		/// <summary>
		/// Passes a message to subscribers indicating that the message has passed filtering.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnMessage(object sender, TraceMessage traceMsg)
		{
			// Any exception thrown by a subscriber is swallowed, so one failing handler cannot
			// stop message intake, but subscribers after it in the invocation list are skipped for
			// that message.
			try
			{
				// Raised on the thread that delivered the incoming message, which may not be the
				// UI thread.
				if(MessagePassedFilter != null)
					MessagePassedFilter(this,new TraceMessageEventArgs(traceMsg));
			}
			catch {}
		}
		//=====================================================================================================//
		/// <summary>
		/// The current Filter settings object.
		/// </summary>
		public FilterSettings Settings
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _filterSettings;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Replacing the settings takes effect from the next incoming message; no copy is
				// taken.
				_filterSettings = value;
			}
		}
	}
	//=====================================================================================================//
}
