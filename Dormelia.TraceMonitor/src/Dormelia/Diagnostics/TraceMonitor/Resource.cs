/*
 * Gives static access to the assembly's embedded string and image resources through two
 * ResourceManager instances that the static constructor creates once. Every lookup uses the
 * current UI culture, and a helper strips line breaks from text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

[assembly:CLSCompliant(true)]
namespace Dormelia.Diagnostics.TraceMonitor
{
	/// <summary>
	/// Only the static members are used, and the private constructor keeps other code from creating
	/// instances.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public sealed class Resource
	{
		#region private members ...
		private static ResourceManager _resManStrings;
		private static ResourceManager _resManImages;
		#endregion

		#region constructors ...
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Resource()
		{
			LicenseManager.Validate(typeof(Resource));
		}
		#endregion

		#region public methods & properties ...
		/// <summary>
		/// Runs once before first use. Base names come from the namespace, e.g.
		/// "Dormelia.Diagnostics.TraceMonitor.resources.trsStrings".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Resource()
		{
			_resManStrings = new ResourceManager(typeof(Resource).Namespace + ".resources.trsStrings", typeof(Resource).Assembly);
			_resManImages = new ResourceManager(typeof(Resource).Namespace + ".resources.trsImages", typeof(Resource).Assembly);
		}

		public static ResourceManager ResManStrings  { [MethodImpl(MethodImplOptions.NoInlining)] get { return _resManStrings; } }
		public static ResourceManager ResManImages { [MethodImpl(MethodImplOptions.NoInlining)] get { return _resManImages; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetString(string key)
		{
			// ResourceManager.GetString returns null for an unknown key rather than throwing.
			return (_resManStrings.GetString(key, System.Globalization.CultureInfo.CurrentUICulture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string FormatString(string key, params object[] args)
		{
			// An unknown key gives a null format string, and string.Format then throws
			// ArgumentNullException.
			return (string.Format(_resManStrings.GetString(key, System.Globalization.CultureInfo.CurrentUICulture), args));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Icon GetIcon(string key)
		{
			// An unknown key yields null, which the cast passes through, while a resource of
			// another type throws InvalidCastException.
			return ((Icon) _resManImages.GetObject(key, System.Globalization.CultureInfo.CurrentUICulture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Bitmap GetBitmap(string key)
		{
			// The same cast rules as GetIcon apply here.
			return ((Bitmap) _resManImages.GetObject(key, System.Globalization.CultureInfo.CurrentUICulture));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string RemoveCRLF(string input)
		{
			if (input == null) return null;
			// Removes every carriage return and line feed anywhere in the text: "a", CR, LF, "b"
			// becomes "ab".
			return Regex.Replace(input, @"[\n\r]", "");
		}
		#endregion
	}
}
