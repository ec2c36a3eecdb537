/*
 * Gives the license provider static methods that deny access or a trial, read a license key and
 * test a license string. Each check creates a LicenseProviderType and calls qBPvqln3y with this
 * class as the target type. The calls differ in which boolean flag is set and which argument
 * carries the input. GetLicenseKey reads its answer back from the static LastResult field.
 */
using System.Runtime.CompilerServices;

namespace Licensing.Validation
{
    internal class LicenseCheck
    {
        #region Static Contructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        static LicenseCheck()
        {
            Licensing.Bootstrap.Initializer.EnsureInitialized();
            LastResult = "";
        }

        #endregion

        #region Objects | Variables
        /// <summary>
        /// GetLicenseKey reads this field back after the provider call; the static constructor and
        /// GetLicenseKey each reset it to an empty string.
        /// </summary>
        internal static string LastResult;
        #endregion

        #region Properties

        #endregion

        #region Events

        #endregion

        #region Event Generator

        #endregion

        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]

        public LicenseCheck()
        {
            Licensing.Bootstrap.Initializer.EnsureInitialized();
        }


        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DenyAccess()
        {
            LicenseHost.LicenseProviderType.ShowMessage(ProtectedStrings.StringTable.Get(40940));
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLicenseKey()
        {
            // Clearing the field first means a key left over from an earlier call is not returned
            // when this call sets nothing.
            LastResult = "";
            new LicenseHost.LicenseProviderType().qBPvqln3y(null!, typeof(LicenseCheck), null!, true, false, true, false, "", "", (byte[])null!, false);
            return LastResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DenyTrial()
        {
            LicenseHost.LicenseProviderType.ShowMessage(ProtectedStrings.StringTable.Get(41072));
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static bool IsLicenseValid(string e)
        {
            // Only whether the provider's result is null decides validity; the string goes in the
            // first string argument.
            if (new LicenseHost.LicenseProviderType().qBPvqln3y(null!, typeof(LicenseCheck), null!, true, false, false, true, e, "", (byte[])null!, false) != null)
                return true;
            else
                return false;
        }

        #endregion
    }
}
