/*
 * Carries a message count to MessageCountChanged handlers; MessageStore builds one from its Count
 * after each Add, Remove or Clear.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Messaging {
[LicenseProvider(typeof(TraceLicenseProvider))] public class 
MessageCountEventArgs: EventArgs {
/// <summary>
/// Count has no setter, so every handler of one event sees the same value, taken at construction.
/// </summary>
private int _count;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]public MessageCountEventArgs(
int count){LicenseManager.Validate(typeof(MessageCountEventArgs));
global::Licensing.Bootstrap.Initializer.EnsureInitialized();_count=count;}public 
int Count{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]get{return _count;}}}}
