using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents an exception which occurs when a rule is not compatible with another object.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[Serializable()]
	public class FilterRuleNotCompatibleException : ApplicationException
	{
		//=====================================================================================================//
		/// <summary>
		/// Default construtor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleNotCompatibleException()
		{
			// Each constructor checks the license first, so creating this exception can itself
			// throw a license exception.
			LicenseManager.Validate(typeof(FilterRuleNotCompatibleException));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs the exception with a user provided message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleNotCompatibleException(string message) : base(message)
		{
			// Raised when a rule does not fit the object it is used with.
			LicenseManager.Validate(typeof(FilterRuleNotCompatibleException));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs the exception with a user provided message and an inner exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleNotCompatibleException(string message,Exception innerException) : base(message,innerException)
		{
			LicenseManager.Validate(typeof(FilterRuleNotCompatibleException));
		}
	}
	//=====================================================================================================//
}
