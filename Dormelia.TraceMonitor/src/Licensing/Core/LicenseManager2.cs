/*
 * Holds one process-wide LicenseData value and sends license checks to
 * LicenseProviderType.qBPvqln3y. The static constructor runs the bootstrap hook and then creates a
 * default LicenseData, which SetLicenseData may later replace. LoadLicenseBytes returns a static
 * byte array from the provider. The two Validate methods pass either a key or a file's bytes to
 * the provider, with LicenseCheck as the target type.
 */
using System.Runtime.CompilerServices;

namespace Licensing.Core
{
    internal class LicenseManager2
    {
        /// <summary>
        /// Shared by all callers, and not null after the static constructor unless SetLicenseData
        /// is given null.
        /// </summary>
        private static b.LicenseData licenseData;
        #region Static Contructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        static LicenseManager2()
        {
            Licensing.Bootstrap.Initializer.EnsureInitialized();
            licenseData = new b.LicenseData();
        }

        #endregion

        #region Objects | Variables

        #endregion

        #region Properties
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static b.LicenseData GetLicenseData()
        {
            return licenseData;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void SetLicenseData(b.LicenseData e)
        {
            licenseData = e;
        }

        #endregion

        #region Events

        #endregion

        #region Event Generator

        #endregion

        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]

        public LicenseManager2()
        {
            Licensing.Bootstrap.Initializer.EnsureInitialized();
        }



        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static byte[] LoadLicenseBytes()
        {
            return LicenseHost.LicenseProviderType.fo3CCvd1jw;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ValidateLicenseKey(string e)
        {
            // The key goes in the second string argument and the byte array stays null; the
            // provider's return value is discarded.
            new LicenseHost.LicenseProviderType().qBPvqln3y(null!, typeof(Licensing.Validation.LicenseCheck), null!, true, true, false, false, "", e, (byte[])null!, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static void ValidateLicenseFile(byte[] e)
        {
            // Same call as ValidateLicenseKey, except the key string is empty and the input
            // travels in the byte array argument.
            new LicenseHost.LicenseProviderType().qBPvqln3y(null!, typeof(Licensing.Validation.LicenseCheck), null!, true, true, false, false, "", "", e, false);
        }

        #endregion

    }
}
