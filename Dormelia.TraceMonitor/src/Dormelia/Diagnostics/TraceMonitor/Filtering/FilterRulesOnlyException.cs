using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents in exception which occurs when an attempt is made to add a non IFilterRule object
	/// to an <see cref="FilterRuleCollection"/>.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[Serializable()]
	public class FilterRulesOnlyException : ApplicationException
	{
		//=====================================================================================================//
		/// <summary>
		/// Default constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRulesOnlyException()
		{
			// Thrown by Add and Insert in the rule collection when the value is not an
			// IFilterRule.
			LicenseManager.Validate(typeof(FilterRulesOnlyException));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs the exception with a user provided message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRulesOnlyException(string message) : base(message)
		{
			// The license check runs in every constructor, so creating this exception can throw a
			// license exception instead.
			LicenseManager.Validate(typeof(FilterRulesOnlyException));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs the exception with a user provided message and an inner exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRulesOnlyException(string message,Exception innerException) : base(message,innerException)
		{
			LicenseManager.Validate(typeof(FilterRulesOnlyException));
		}
	}
	//=====================================================================================================//
}
