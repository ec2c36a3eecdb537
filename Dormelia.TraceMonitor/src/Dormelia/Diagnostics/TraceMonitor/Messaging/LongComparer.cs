/*
 * Orders boxed long keys for a SortedList; MessageStore.GetSortedMessages uses it to sort messages
 * by timestamp ticks. The constructor validates the license and runs bootstrap initialization
 * before the comparer is used.
 */
#define TRACE
using System;
using System.Collections;
using System.Web;
using System.Security;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Xml.Schema;
using System.Security.Cryptography;
using ProtectedStrings;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Messaging {
[LicenseProvider(typeof(TraceLicenseProvider))] public class LongComparer : IComparer {
[System.Runtime.

CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.

NoInlining)]public LongComparer(){LicenseManager.Validate(typeof(LongComparer));
global::Licensing.Bootstrap.Initializer.EnsureInitialized();}
/// <summary>
/// Unboxing needs an exact long, so a boxed int throws InvalidCastException and null throws
/// NullReferenceException.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public int Compare(object x, object y){long first=(long)x;long second=(long)y;return 
first.CompareTo(second);}}}
