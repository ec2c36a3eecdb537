namespace Dormelia.Diagnostics.TraceMonitor
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Dormelia.Diagnostics.TraceMonitor.UI;

	/// <summary>
	/// The start of the Trace Monitor.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Runs the main window; without a valid licence the refusal is shown and the program ends.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();

			try
			{
				Application.Run(new FrmMain());
			}
			catch(LicenseException)
			{
				global::Licensing.Validation.LicenseCheck.DenyAccess();
			}
		}
	}
}
