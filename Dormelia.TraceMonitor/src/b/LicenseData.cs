using System;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;

namespace b
{
	/// <summary>
	/// The licence information that LicenseManager2 holds; only the licensing runtime, or a
	/// test's own call to LicenseManager2.SetLicenseData, fills it.
	/// </summary>
	internal class LicenseData
	{
		internal LicenseState State = LicenseState.NotChecked;
		internal bool IsCompensationEvaluation;
		internal bool HasExpirationDate;
		internal DateTime ExpirationDate;
		internal int EvaluationDays;
		internal int ElapsedEvaluationDays;
	}
}
