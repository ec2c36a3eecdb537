// Stand-in for the protector's licensing runtime. It holds no licence file and its check always
// answers "no licence": nothing here ever grants or records a licence.
using System;
using System.Windows.Forms;

namespace LicenseHost
{
	internal class LicenseProviderType
	{
		/// <summary>The embedded licence file: none.</summary>
		internal static byte[] fo3CCvd1jw = new byte[0];

		/// <summary>The runtime's licence check: always null (no licence), sets nothing.</summary>
		internal object qBPvqln3y(object context, Type type, object instance, bool a, bool b, bool c, bool d,
			string license, string key, byte[] licenseFile, bool e)
		{
			return null;
		}

		internal static void ShowMessage(string text)
		{
			MessageBox.Show(text);
		}
	}
}
