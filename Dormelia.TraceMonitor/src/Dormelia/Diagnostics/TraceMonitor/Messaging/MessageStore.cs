/*
 * Keeps trace messages in a Hashtable keyed by MessageID and exposes them as a dictionary that
 * raises events when its content changes. Incoming messages enter through
 * IncomingMessageReceivedHandler, which adds the message and then re-raises it as MessageReceived.
 * Adding may first clear the store under the roll-over rule in MessageStoreSettings. Add, Remove
 * and Clear mark the store Dirty and raise MessageCountChanged. GetSortedMessages builds a
 * timestamp-ordered view that FireAllMessagesSorted replays, and WriteXml and ReadXml persist the
 * ID, the roll-over settings and the messages in one fixed element order.
 */
using System;
using System.Collections;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Microsoft.Win32;
using System.Configuration;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using ProtectedStrings;
using TraceLicenseProvider = Dormelia.Diagnostics.TraceMonitor.Licensing.MonitorLicenseProvider;
namespace Dormelia.Diagnostics.TraceMonitor.Messaging {
[Serializable][LicenseProvider(typeof(TraceLicenseProvider))] public class 
MessageStore: ICollection, IDictionary, ICloneable, IXmlSerializable {
/// <summary>
/// _settings is read on every Add, so replacing or mutating it changes the roll-over rule at once.
/// </summary>
private Hashtable _internalMessages;private Guid _storeID;private 
MessageStoreSettings _settings;private bool _dirty;
/// <summary>
/// The parameterless form gives a new random ID and default settings, meaning roll-over off with
/// limit 0.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public MessageStore(){LicenseManager.Validate(typeof(
MessageStore));global::Licensing.Bootstrap.Initializer.EnsureInitialized();
_internalMessages=new Hashtable();_storeID=Guid.Empty;_storeID=Guid.NewGuid()
;_settings=new MessageStoreSettings();}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public MessageStore(Guid storeID){LicenseManager.Validate(typeof(
MessageStore));global::Licensing.Bootstrap.Initializer.EnsureInitialized();
_internalMessages=new Hashtable();_storeID=Guid.Empty;_storeID=storeID;
_settings=new MessageStoreSettings();}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public MessageStore(Guid storeID,MessageStoreSettings settings): this(storeID)
{LicenseManager.Validate(typeof(MessageStore));
// this(storeID) has already validated and built default settings. They are replaced here by the
// caller's object, which is kept by reference, so later changes to it take effect in this store.
global::Licensing.Bootstrap.Initializer.EnsureInitialized();_settings=
settings;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]public MessageStore(
MessageStoreSettings settings): this(){LicenseManager.Validate(typeof(
MessageStore));global::Licensing.Bootstrap.Initializer.EnsureInitialized();
_settings=settings;}
#region MessageReceived Event
private TraceMessageReceivedEventHandler MessageReceivedEvent;public event
TraceMessageReceivedEventHandler MessageReceived{
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining|System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add{MessageReceivedEvent+=value;}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining|System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove{MessageReceivedEvent-=value;}}
#endregion
#region MessageStoreCleared Event
private EventHandler MessageStoreClearedEvent;public event EventHandler 
MessageStoreCleared{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining|System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add{MessageStoreClearedEvent+=
value;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining|System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove{
MessageStoreClearedEvent-=value;}}
#endregion
#region MessageCountChanged Event
private MessageCountChangedEventHandler MessageCountChangedEvent;public event
MessageCountChangedEventHandler MessageCountChanged{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining|System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]add{MessageCountChangedEvent+=value;}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining|System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]remove{MessageCountChangedEvent-=value;}}
#endregion
/// <summary>
/// A duplicate MessageID makes Add throw ArgumentException back to the sender, and MessageReceived
/// is then not raised for that message.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void IncomingMessageReceivedHandler(
object sender,TraceMessageEventArgs args){Add(args.Message);OnMessage(args.Message);}[
System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void OnMessage(TraceMessage traceMsg){
// Handler exceptions are swallowed here and in the two On methods below. A multicast delegate
// stops at the first subscriber that throws, so later subscribers miss that event.
try{if(MessageReceivedEvent!=null)MessageReceivedEvent(this,new 
TraceMessageEventArgs(traceMsg));}catch(Exception){}}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public void OnMessageStoreCleared(){try{if(MessageStoreClearedEvent!=
null)MessageStoreClearedEvent(this,new EventArgs());}catch(Exception){}}[System.
Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void OnMessageCountChanged(){try{if(
MessageCountChangedEvent!=null)MessageCountChangedEvent(this,new 
MessageCountEventArgs(this.Count));}catch(Exception){}}public 
MessageStoreSettings Settings{[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{return _settings;}
// A new settings object is not checked against the current Count; it applies from the next Add.
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]set{_settings=value;}}public bool Dirty{
// This class only ever sets its own Dirty to true, and resetting it is left to callers. Messages
// returns the live Hashtable, so adding through it skips roll-over, events and the Dirty flag.
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return _dirty;}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]set{_dirty=value;}}public Guid StoreID{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _storeID;}}public Hashtable Messages{[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]get{return _internalMessages;}}
#region Methods
/// <summary>
/// Add(TraceMessage) keys by MessageID and goes through Add(object, object), so roll-over, events
/// and Dirty all apply. FireAllMessagesSorted raises MessageReceived for each entry of
/// GetSortedMessages' result without changing the store. GetSortedMessages reads an offset from the
/// app settings and falls back to 100 when the entry is missing or not an integer, since int.Parse
/// throws on both and the catch takes any exception.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void Add(TraceMessage message){Add(
message.MessageID,message);}[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]public void 
FireAllMessagesSorted(){SortedList msgs=GetSortedMessages();for(int i=0;i<
msgs.Count;i++){TraceMessage m=(TraceMessage)msgs.GetByIndex(i);OnMessage(m);}}[
System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public SortedList GetSortedMessages(){SortedList 
temp=new SortedList(new LongComparer());int offset;try{offset=int.Parse(
ConfigurationManager.AppSettings[StringTable.Get(10062)]);}catch{offset=
100;}lock(this){foreach(Guid g in this.Keys){TraceMessage tmp=(
TraceMessage)this[g];
    // Equal timestamps would collide as SortedList keys, so the key is bumped one tick at a time
    // while it is taken and still less than offset ticks past the real stamp. With offset 100,
    // three messages at tick 5000 get keys 5000, 5001 and 5002, ordered among themselves by
    // Hashtable enumeration rather than arrival. A message is left out only when every key from
    // its stamp to stamp plus offset is taken. With an offset of 0 or below, a second message on a
    // taken key is dropped.
    long stamp=tmp
    .TimeStamp
    .Ticks;while(
    temp.ContainsKey(stamp)
    &&
    stamp-
    (
    tmp
    .TimeStamp
    .Ticks)<
    offset
    )stamp++;if(!temp
    .ContainsKey(stamp
    )
    )temp
    .Add(stamp,
    tmp
    );}}return temp;}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void CheckRollOver(){if(Settings.RollOverEnabled
&&Count>Settings.RollOverLimit)Clear();}
#endregion
#region ICloneable Members
/// <summary>
/// The clone gets a new ID, default settings and no subscribers, so roll-over is off while copying
/// and no message is dropped. Each message is copied through its own Clone.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public object Clone(){MessageStore clone=new 
MessageStore(System.Guid.NewGuid());clone.Dirty=Dirty;foreach(
DictionaryEntry o in this._internalMessages){TraceMessage m=
(TraceMessage)o.Value;clone.Add((TraceMessage)m.Clone());}return clone;}
#endregion
#region IXmlSerializable Members
/// <summary>
/// Elements are written in this order: store ID in upper case, roll-over flag, limit, then a
/// wrapper holding the messages. ReadXml reads them back by position, so both methods must change
/// together. bool.ToString writes True or False, which bool.Parse reads back.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void WriteXml(XmlWriter writer){writer.
WriteElementString(StringTable.Get(10124),_storeID.ToString().ToUpper());writer.
WriteElementString(StringTable.Get(10142),_settings.RollOverEnabled.ToString());
writer.WriteElementString(StringTable.Get(10176),_settings.RollOverLimit.ToString());
// Messages are written in Hashtable order, not by timestamp, each with a newly built
// XmlSerializer. With no messages, the wrapper is closed in short form, which is the empty-element
// case ReadXml handles.
writer.WriteStartElement(StringTable.Get(10206));IDictionaryEnumerator ie=
this._internalMessages.GetEnumerator();while(ie.MoveNext()){TraceMessage 
current=(TraceMessage)ie.Value;XmlSerializer xs=new XmlSerializer(typeof(
TraceMessage));xs.Serialize(writer,current);}writer.WriteEndElement();}[
System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public void ReadXml(XmlReader reader){
// Reads the fields back in the order WriteXml writes them. An empty message element is consumed
// without adding anything; other nodes between messages, such as comments, are passed over.
// Messages are added straight to the Hashtable, so no roll-over check runs and no events fire. A
// duplicate MessageID throws ArgumentException.
XmlSerializer xs=new XmlSerializer(typeof(TraceMessage));reader.Read();_storeID=
new Guid(reader.ReadElementString(StringTable.Get(10236)));_settings.RollOverEnabled=
bool.Parse(reader.ReadElementString(StringTable.Get(10254)));_settings.RollOverLimit=
int.Parse(reader.ReadElementString(StringTable.Get(10288)));if(!reader.IsEmptyElement)
{reader.ReadStartElement(StringTable.Get(10318));while(!reader.EOF&&reader.NodeType!=
XmlNodeType.EndElement){if(reader.NodeType==XmlNodeType.Element){TraceMessage msg=
(TraceMessage)xs.Deserialize(reader);_internalMessages.Add(msg.MessageID,msg);}else reader.Read();}
// ReadXml adds to whatever the store already holds. It writes the roll-over values into the
// existing settings object, so any other holder of that object sees them too. A malformed ID, flag
// or limit throws from the Guid constructor, bool.Parse or int.Parse.
reader.ReadEndElement();}else reader.ReadElementString(StringTable.Get(10348));}[System.
Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]public System.Xml.Schema.XmlSchema GetSchema(){
return null;}
#endregion
#region ICollection Implementation
/// <summary>
/// These members pass straight through to the Hashtable, so CopyTo and both enumerators yield
/// DictionaryEntry pairs of key and message, not bare messages.
/// </summary>
public bool IsSynchronized{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return 
_internalMessages.IsSynchronized;}}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public void 
CopyTo(Array array,int index){_internalMessages.CopyTo(array,index);}public object SyncRoot{[System.
Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.
MethodImplOptions.NoInlining)]get{return 
_internalMessages.SyncRoot;}}public int Count{[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{
// The indexer setter inserts or replaces without the roll-over check and without
// MessageCountChanged, and only sets Dirty. Remove raises MessageCountChanged and sets Dirty even
// when the key was absent, because Hashtable.Remove ignores a missing key. Clear raises
// MessageStoreCleared before MessageCountChanged, so both sets of handlers see Count already at 0.
return _internalMessages.Count;}}public bool IsReadOnly{[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get{return _internalMessages.IsReadOnly;}}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator(
){return _internalMessages.GetEnumerator();}public 
object this[object key]{[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{return _internalMessages[key];}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]set{_internalMessages[key]=value;this.Dirty=true;}}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public void Remove(object key){_internalMessages.Remove(key);this.
OnMessageCountChanged();this.Dirty=true;}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public 
bool Contains(object key){return _internalMessages.Contains(key);}[System.Runtime.
CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.
NoInlining)]public void Clear(){_internalMessages.Clear();this.
OnMessageStoreCleared();this.OnMessageCountChanged();this.Dirty=true;}public 
ICollection Values{[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]get{return 
_internalMessages.Values;}}[System.Runtime.CompilerServices.MethodImpl(System.Runtime.
CompilerServices.MethodImplOptions.NoInlining)]public void Add(object key,object value)
{if(this._settings.RollOverEnabled&&this.Count>=this._settings.RollOverLimit)this.Clear();
// Hashtable.Add throws on a duplicate or null key before any event fires or Dirty changes. The
// check above tests Count >= limit before inserting: with limit 3, a fourth message first clears
// the store, which then holds 1; with limit 0, every Add clears first. CheckRollOver instead
// clears only when Count is strictly above the limit.
_internalMessages.Add(key,value);this.OnMessageCountChanged();this.Dirty=true;
}public ICollection Keys{[System.Runtime.CompilerServices.MethodImpl(System.
Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{return 
_internalMessages.Keys;}}public bool IsFixedSize{[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]get{
return _internalMessages.IsFixedSize;}}[System.Runtime.CompilerServices.
MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
IEnumerator System.Collections.IEnumerable.GetEnumerator(){return 
_internalMessages.GetEnumerator();}
#endregion
}}
