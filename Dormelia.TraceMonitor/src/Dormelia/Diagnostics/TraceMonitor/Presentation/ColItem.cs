/*
 * Describes one display column: its caption, the TraceMessageItemType it shows and its width. The
 * main constructor rejects a null caption with ArgumentNullException, but the DisplayName setter
 * and Width have no checks. Clone goes back through that constructor, so it returns an independent
 * copy with the same three values, and it throws if the caption has since been set to null.
 */
using System;
using System.ComponentModel;
using ProtectedStrings;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Presentation {
/// <summary>
/// Chaining to the main constructor with an empty string means the parameterless form always passes
/// the null check. The license is then validated again in its own body.
/// </summary>
[Serializable][LicenseProvider(typeof(TraceLicenseProvider))] public class ColItem: 
ICloneable{private string _displayName;private TraceMessageItemType _itemType;private 
int _width;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public ColItem(): this("",
TraceMessageItemType.None,0){LicenseManager.Validate(typeof(ColItem));
// The parameterless constructor exists for serialization. It gives an empty caption, type None
// and width 0.
global::Licensing.Bootstrap.Initializer.EnsureInitialized();}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public ColItem(string displayName,TraceMessageItemType itemType,int 
width){LicenseManager.Validate(typeof(ColItem));global::Licensing.Bootstrap.Initializer.EnsureInitialized();if(displayName==null)throw new 
ArgumentNullException(StringTable.Get(10378),StringTable.Get(10404));
// Fields are assigned only after the null check, so a rejected call sets nothing.
_displayName=displayName;_itemType=itemType;_width=width;}public int Width
{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return _width;}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set{_width=value;}}public string DisplayName{[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get{return _displayName;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]set{_displayName=value;}}public 
TraceMessageItemType TraceMessageItemType{[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get{return _itemType;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]set{_itemType=value;}}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public object Clone(){return new ColItem(_displayName,_itemType,
_width);}}}
