using System;
using System.ComponentModel;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using global::Licensing.Core;

namespace Dormelia.Diagnostics.TraceMonitor.Licensing
{
	/// <summary>
	/// The monitor's licence provider: grants a licence only while the licence state that
	/// LicenseManager2 holds is Licensed or EvaluationMode.
	/// </summary>
	internal class MonitorLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			LicenseState state = LicenseManager2.GetLicenseData().State;
			if (state == LicenseState.Licensed || state == LicenseState.EvaluationMode)
				return new MonitorLicense(state.ToString());
			if (allowExceptions)
				throw new LicenseException(type);
			return null;
		}

		/// <summary>
		/// Asks the licensing runtime to validate its licence file.
		/// </summary>
		internal static void VerifyLicenseFile()
		{
			LicenseManager2.ValidateLicenseFile(LicenseManager2.LoadLicenseBytes());
		}

		private class MonitorLicense : License
		{
			private readonly string _key;

			internal MonitorLicense(string key)
			{
				_key = key;
			}

			public override string LicenseKey
			{
				get { return _key; }
			}

			public override void Dispose()
			{
			}
		}
	}
}
