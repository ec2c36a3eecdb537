/*
 * Supplies EnsureInitialized, a static hook that the licensing classes call from their static and
 * instance constructors before their own setup.
 */
using System.Runtime.CompilerServices;

namespace Licensing.Bootstrap
{
    internal class Initializer
    {
        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]

        public Initializer()
        {

        }

        #endregion

        #region Methods
        private static bool initialized;

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal static void EnsureInitialized()
        {
        }

        #endregion
    }
}
