/*
 * Carries one connection count to an event's handlers. The constructor checks the license and runs
 * the licensing bootstrap before storing the count, which can only be read afterward.
 */
namespace Dormelia.Diagnostics.TraceMonitor.Connectivity {
    using System; using System.Runtime.CompilerServices; using System.ComponentModel;


    [LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
    public class ActiveConnectionsChangedEventArgs : EventArgs {
        // Event arg used to raise events when the count of current connections changes.
        private int _count;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ActiveConnectionsChangedEventArgs(int count) {
            // LicenseManager.Validate throws a LicenseException when no valid license is granted,
            // so in that case the count is never stored.
            LicenseManager.Validate(typeof(ActiveConnectionsChangedEventArgs));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
            _count = count;
        }

        public int Count { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return _count; } }
    }
}
