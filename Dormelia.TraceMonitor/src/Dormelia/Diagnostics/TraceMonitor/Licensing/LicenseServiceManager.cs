using System;
using System.Security.Cryptography;
using System.Text;

namespace Dormelia.Diagnostics.TraceMonitor.Licensing
{
	/// <summary>
	/// Identifies this machine for licence activation.
	/// </summary>
	internal static class LicenseServiceManager
	{
		/// <summary>
		/// An id computed from this machine's name, processor count and operating system; the same
		/// on every call.
		/// </summary>
		internal static string GetHardwareId()
		{
			string source = Environment.MachineName + "|" + Environment.ProcessorCount + "|" + Environment.OSVersion.Platform;
			using (SHA1 sha = SHA1.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
				StringBuilder id = new StringBuilder();
				for (int i = 0; i < 8; i++)
				{
					if (i > 0 && i % 2 == 0)
						id.Append('-');
					id.Append(hash[i].ToString("X2"));
				}
				return id.ToString();
			}
		}
	}
}
