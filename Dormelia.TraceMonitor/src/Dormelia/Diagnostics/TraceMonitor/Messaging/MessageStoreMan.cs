/*
 * Keeps a registry of MessageStore objects keyed by Guid. Create mints a new Guid, builds a store
 * around the caller's settings object, which is shared rather than copied, and registers it. The
 * indexer returns null for an unknown key, and Remove ignores one. Removing only drops the
 * registry entry.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Messaging {
[LicenseProvider(typeof(TraceLicenseProvider))] public class MessageStoreMan {
private HybridDictionary _stores;[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
MessageStoreMan(){LicenseManager.Validate(typeof(MessageStoreMan));
global::Licensing.Bootstrap.Initializer.EnsureInitialized();_stores=new 
HybridDictionary();}public MessageStore this[Guid key]{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{MessageStore ret=null;if(_stores.Contains(key))ret=(MessageStore)
_stores[key];return ret;}}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]public MessageStore Create(
MessageStoreSettings settings){Guid guid=Guid.NewGuid();
// The registry key equals the store's StoreID, so a store can be found again from that property.
MessageStore store=new MessageStore(guid,settings);_stores.Add(guid,store);
return store;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]public void Remove(Guid key){if(
_stores.Contains(key))_stores.Remove(key);}}}
