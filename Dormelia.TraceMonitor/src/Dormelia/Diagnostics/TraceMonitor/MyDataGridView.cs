/*
 * A DataGridView that adds MyDoubleBuffered, a public property that reads and writes the base
 * control's DoubleBuffered flag. DoubleBuffered is protected on Control, so this property lets
 * code outside the class switch double buffering on a grid. Construction validates the license and
 * runs bootstrap initialization.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Security.Cryptography;
using ProtectedStrings;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;

namespace Dormelia.Diagnostics.TraceMonitor {
    [LicenseProvider(typeof(TraceLicenseProvider))]
    public class MyDataGridView : DataGridView {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MyDataGridView() {
            LicenseManager.Validate(typeof(MyDataGridView));
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
        }

        public bool MyDoubleBuffered {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
              return base.DoubleBuffered;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
              base.DoubleBuffered = value;
            }
        }
    }
}
