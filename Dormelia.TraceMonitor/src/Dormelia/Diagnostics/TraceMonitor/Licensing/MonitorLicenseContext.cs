/*
 * Gives one shared instance through which the monitor reads its licence data. Each getter makes a
 * fresh LicenseManager2.GetLicenseData() call and returns one field of the result, so this class
 * caches nothing.
 */
using System;
using System.ComponentModel;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using global::Licensing.Core;

namespace Dormelia.Diagnostics.TraceMonitor.Licensing
{
	/// <summary>
	/// The licence information of the running monitor, read from LicenseManager2.
	/// </summary>
	internal class MonitorLicenseContext : LicenseContext
	{
		/// <summary>
		/// Created once, when the class is first used; GetCurrent returns this same instance to
		/// every caller.
		/// </summary>
		private static readonly MonitorLicenseContext _current = new MonitorLicenseContext();

		internal static MonitorLicenseContext GetCurrent()
		{
			return _current;
		}

		internal LicenseState GetLicenseStatus()
		{
			return LicenseManager2.GetLicenseData().State;
		}

		internal bool IsCompensationEvaluation()
		{
			return LicenseManager2.GetLicenseData().IsCompensationEvaluation;
		}

		internal bool HasExpirationDate()
		{
			return LicenseManager2.GetLicenseData().HasExpirationDate;
		}

		/// <summary>
		/// A caller that checks HasExpirationDate first gets its two answers from two separate
		/// GetLicenseData calls.
		/// </summary>
		internal DateTime GetExpirationDate()
		{
			return LicenseManager2.GetLicenseData().ExpirationDate;
		}

		internal int GetEvaluationDays()
		{
			return LicenseManager2.GetLicenseData().EvaluationDays;
		}

		internal int GetElapsedEvaluationDays()
		{
			return LicenseManager2.GetLicenseData().ElapsedEvaluationDays;
		}
	}
}
