/*
 * Declares an ApplicationException subtype with the usual three constructors, each handing its
 * arguments to the base class before validating the license.
 */
using System;
using System.ComponentModel;

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
	[Serializable]
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public class XmlSerializationException : ApplicationException
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public XmlSerializationException()
		{
			// Validation follows base construction, and if it fails, LicenseException is thrown
			// instead of this exception.
			System.ComponentModel.LicenseManager.Validate(typeof(XmlSerializationException));
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public XmlSerializationException(string message) : base(message)
		{
			System.ComponentModel.LicenseManager.Validate(typeof(XmlSerializationException));
		}
		
        /// <summary>
        /// innerException becomes InnerException, which keeps the original failure's details for
        /// whoever catches this.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public XmlSerializationException(string message, Exception innerException) : base(message, innerException)
		{
			System.ComponentModel.LicenseManager.Validate(typeof(XmlSerializationException));
		}
	}
}
