/*
 * Holds the roll-over rule a MessageStore checks on each Add: when RollOverEnabled is true and the
 * store already holds RollOverLimit or more messages, the store is cleared before the new message
 * goes in. Stores keep this object by reference, so changing a property changes the live rule of
 * every store sharing it. Clone copies both values and the Dirty flag into a new object.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;
using ProtectedStrings;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Messaging {
[Serializable][LicenseProvider(typeof(TraceLicenseProvider))] public class 
MessageStoreSettings: ICloneable {
/// <summary>
/// _dirty changes only through its own property; the roll-over setters leave it alone.
/// </summary>
private bool _rollOverEnabled;private int _rollOverLimit;private bool _dirty;
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public MessageStoreSettings(): this(false,0){
LicenseManager.Validate(typeof(MessageStoreSettings));
global::Licensing.Bootstrap.Initializer.EnsureInitialized();}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public MessageStoreSettings(bool rollOverEnabled,int rollOverLimit){
LicenseManager.Validate(typeof(MessageStoreSettings));
global::Licensing.Bootstrap.Initializer.EnsureInitialized();_rollOverEnabled=
rollOverEnabled;_rollOverLimit=rollOverLimit;}public bool RollOverEnabled{[System.
Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return _rollOverEnabled;}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]set{_rollOverEnabled=value;}}public int RollOverLimit{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _rollOverLimit;}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{
_rollOverLimit=value;}}public bool Dirty{[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{return _dirty;}[System.
Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]set{_dirty=value;}}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public object Clone(){MessageStoreSettings clone=new 
MessageStoreSettings(_rollOverEnabled,_rollOverLimit);clone.Dirty=Dirty;return clone;}}}
