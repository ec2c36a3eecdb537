/*
 * Defines an ApplicationException subtype whose three constructors pass the message and inner
 * exception to the base class and then run the license check.
 */
using System;
using System.ComponentModel;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	[Serializable]
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class XmlDeserializationException : ApplicationException
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public XmlDeserializationException()
		{
			// The check runs after the base constructor, so a failed license throws
			// LicenseException in place of this exception.
			System.ComponentModel.LicenseManager.Validate(typeof(XmlDeserializationException));
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public XmlDeserializationException(string message) : base(message)
		{
			System.ComponentModel.LicenseManager.Validate(typeof(XmlDeserializationException));
		}
		
        /// <summary>
        /// Keeps the caught exception as InnerException, so its stack trace is still available to
        /// the handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public XmlDeserializationException(string message, Exception innerException) : base(message, innerException)
		{
			System.ComponentModel.LicenseManager.Validate(typeof(XmlDeserializationException));
		}
	}
}
