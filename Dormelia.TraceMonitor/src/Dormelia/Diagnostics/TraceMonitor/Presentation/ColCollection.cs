/*
 * Holds the ordered list of display columns in an ArrayList, with a typed Add for ColItem
 * alongside the untyped IList members. The untyped Add, Insert and indexer setter accept any
 * object, but the indexer getter and Clone cast each entry to ColItem, so a foreign entry makes
 * them throw InvalidCastException. Clone copies every column through ColItem.Clone, so editing a
 * cloned column leaves the source untouched. IList.Add returns the index at which the entry
 * landed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using ProtectedStrings;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Presentation {
/// <summary>
/// XmlSerializer treats this class as a collection of object, going by the int indexer and
/// Add(object). XmlInclude lets it write and read ColItem entries.
/// </summary>
[Serializable][XmlInclude(typeof(ColItem))][LicenseProvider(typeof(TraceLicenseProvider))] 
public class ColCollection: ICollection, IEnumerable, IList, ICloneable {
/// <summary>
/// CopyTo(ColItem[]) casts to ICollection, which resolves to the public CopyTo(Array, int) rather
/// than back to itself, so it does not recurse. ColItem does not override Equals, so Contains,
/// IndexOf and Remove match by reference: a cloned column is not found in the source list. Remove
/// deletes only the first match and does nothing when there is none.
/// </summary>
private ArrayList _cols;[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]public ColCollection(){LicenseManager.
Validate(typeof(ColCollection));global::Licensing.Bootstrap.Initializer.EnsureInitialized();_cols=new ArrayList();}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
void Add(ColItem value){_cols.Add(value);}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
void Add(string displayName,TraceMessageItemType itemType,int width){_cols.Add(
new ColItem(displayName,itemType,width));}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
void CopyTo(Array array,int index){_cols.CopyTo(array,index);}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public void CopyTo(ColItem[] array,int index){((ICollection)this)
.CopyTo(array,index);}public bool IsSynchronized{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _cols.IsSynchronized;}}public int Count{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _cols.Count;}}public object SyncRoot{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _cols.SyncRoot;}}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
IEnumerator GetEnumerator(){return _cols.GetEnumerator();}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
object Clone(){ColCollection ret=new ColCollection();foreach(ColItem item in _cols)
{ret.Add((ColItem)item.Clone());}return ret;}public bool IsReadOnly{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _cols.IsFixedSize;}}public object this[int index]
{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return(ColItem)_cols[index];}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]set{_cols[index]=value;}}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
void RemoveAt(int index){_cols.RemoveAt(index);}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
void Insert(int index,object value){_cols.Insert(index,value);}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public void Remove(object value){_cols.Remove(value);}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public bool Contains(object value){return _cols.Contains(value);}[
System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void Clear(){_cols.Clear();}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public int IndexOf(object value){return _cols.IndexOf(value);}[System.
Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public int Add(object value){return _cols.Add(value);}public bool 
IsFixedSize{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return _cols.IsFixedSize;}}}}
