//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 09-25-2006
//
// Description      : Trace Message main Class
//
//***********************************************************************
using System;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;

namespace Dormelia.Diagnostics
{
    /// <summary>
    /// Trace Message main Class
    /// </summary>
    [Serializable]
    public class TraceMessage : ISerializable, ICloneable, IXmlSerializable
    {
        /// <summary>
        /// Message clear-text template structure.
        /// </summary>
        private const string TRACEMESSAGE_MESSAGE_CLEARTEXT_STRUCT =
            "ID: '{0}', Level: '{1}', Body: '{2}', Category: '{3}', Type Name: '{4}', Method Name: '{5}', Machine Name: '{6}', App Domain Name: '{7}', Thread Identity: '{8}', Windows Identity: '{9}', Timestamp: '{10}', Additional Information: '{11}'";

        /// <summary>
        /// Additional Information clear-text template structure.
        /// </summary>
        private const string TRACEMESSAGE_ADDITONALINFO_CLEARTEXT_STRUCT =
            "{0}: {1}; ";

        /// <summary>
        /// Only ReadXml and the serialization constructor change the version; the Version property
        /// exposes no setter.
        /// </summary>
        private int _version = 1; // Default value
        private string _body = String.Empty;
        private string _category = String.Empty;
        private TraceLevel _level;
        private string _typeName = String.Empty;
        private string _methodName = String.Empty;
        private string _machineName = String.Empty;
        private string _appDomainName = String.Empty;
        private string _threadIdentity = String.Empty;
        private string _windowsIdentity = String.Empty;
        /// <summary>
        /// The field initializer takes the local clock when the instance is built, so a message is
        /// stamped at creation, not when it is published or written.
        /// </summary>
        private DateTime _timeStamp = DateTime.Now;
        /// <summary>
        /// Every constructor replaces this empty value, either with a fresh Guid or with the one
        /// read back during deserialization.
        /// </summary>
        private Guid _messageID = Guid.Empty;
        private NameValueCollection _additionalInformation = new NameValueCollection();

        /// <summary>
        /// A trace message constructor for XML serialization.
        /// </summary>
        public TraceMessage()
        {
            // XmlSerializer builds messages through this constructor, so a deserialized message
            // keeps this new Guid unless ReadXml finds a MessageID element to overwrite it.
            _messageID = Guid.NewGuid();
        }

        /// <summary>
        /// Initiliazes a new instance of a trace message.
        /// </summary>
        /// <param name="body">the body of the trace message</param>
        /// <param name="category">the custom category for this trace message</param>
        /// <param name="level">the level of the trace message</param>
        public TraceMessage(string body, string category, TraceLevel level)
        {
            _messageID = Guid.NewGuid();
            _body = body;
            _category = category;
            _level = level;
        }

        /// <summary>
        /// Initiliazes a new instance of a trace message.
        /// </summary>
        /// <param name="body">the body of the trace message</param>
        /// <param name="category">the custom category for this trace message</param>
        /// <param name="additionalInfo">any additional information that is to be contained in this trace message</param>
        /// <param name="level">the level of the trace message</param>
        public TraceMessage(string body, string category, NameValueCollection additionalInfo, TraceLevel level)
        {
            _messageID = Guid.NewGuid();
            _body = body;
            _category = category;
            _level = level;
            // The caller's collection is kept by reference, so the caller's later additions show
            // up in the message. A null here leaves the message without a collection, which
            // ToClearTextString, WriteXml and Clone check for.
            _additionalInformation = additionalInfo;
        }

        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Context</param>
        protected TraceMessage(SerializationInfo info, StreamingContext context)
        {
            // Each key read here must match one written by GetObjectData; renaming a key on only
            // one side makes deserialization throw for that entry.
            _version = info.GetInt32("version");
            _messageID = new Guid(info.GetString("messageID"));
            _machineName = info.GetString("machineName");
            _timeStamp = info.GetDateTime("timeStamp");
            _appDomainName = info.GetString("appDomainName");
            _typeName = info.GetString("typeName");
            _methodName = info.GetString("methodName");
            _threadIdentity = info.GetString("threadIdentity");
            _windowsIdentity = info.GetString("windowsIdentity");
            _body = info.GetString("body");
            _category = info.GetString("category");
            _level = (TraceLevel)info.GetInt16("level");
            _additionalInformation = (NameValueCollection)info.GetValue("additionalInformation", typeof(NameValueCollection));
        }

        #region ISerializable Members

        /// <summary>
        /// Serialization method for Trace Message.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same thirteen keys the serialization constructor reads back, including
            // the version, so both sides must change together.
            info.AddValue("version", _version, typeof(int));
            info.AddValue("messageID", _messageID, typeof(Guid));
            info.AddValue("machineName", _machineName, typeof(string));
            info.AddValue("timeStamp", _timeStamp);
            info.AddValue("appDomainName", _appDomainName, typeof(string));
            info.AddValue("typeName", _typeName, typeof(string));
            info.AddValue("methodName", _methodName, typeof(string));
            info.AddValue("threadIdentity", _threadIdentity, typeof(string));
            info.AddValue("windowsIdentity", _windowsIdentity, typeof(string));
            info.AddValue("body", _body, typeof(string));
            info.AddValue("category", _category, typeof(string));
            info.AddValue("level", _level, typeof(TraceLevel));
            info.AddValue("additionalInformation", _additionalInformation, typeof(NameValueCollection));
        }

        #endregion

        /// <summary>
        /// Gets the Trace Message property
        /// </summary>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public object GetItem(TraceMessageItemType propertyType)
        {
            // Guid, TraceLevel and DateTime items come back boxed; string items come back as they
            // are stored, which may be null if a setter or constructor stored null.
            switch (propertyType)
            {
                case TraceMessageItemType.AdditionalInfo:
                    return AdditionalInformation;

                case TraceMessageItemType.AppDomainName:
                    return AppDomainName;

                case TraceMessageItemType.Body:
                    return Body;

                case TraceMessageItemType.Category:
                    return Category;

                case TraceMessageItemType.Id:
                    return MessageID;

                case TraceMessageItemType.Level:
                    return Level;

                case TraceMessageItemType.MachineName:
                    return MachineName;

                case TraceMessageItemType.MethodName:
                    return MethodName;

                case TraceMessageItemType.ThreadIdentityName:
                    return ThreadIdentityName;

                case TraceMessageItemType.TimeStamp:
                    return TimeStamp;

                case TraceMessageItemType.TypeName:
                    return TypeName;

                case TraceMessageItemType.WindowsIdentityName:
                    return WindowsIdentityName;

                default:
                    break;
            }

            // Reached only for enum values no case above handles.
            return null;
        }

        /// <summary>
        /// Finds an item's runtime type by building a throwaway message and reading the item from
        /// it, e.g. Id gives Guid, TimeStamp gives DateTime, AdditionalInfo gives
        /// NameValueCollection and Body gives String. Each call creates a new message and Guid.
        /// </summary>
        public static Type GetItemType(TraceMessageItemType propertyType)
        {
            TraceMessage tm = new TraceMessage();
            object returnValue = tm.GetItem(propertyType);

            if (returnValue != null)
                return returnValue.GetType();

            // Fall back to string when the item has no value.
            return typeof(String);
        }

        /// <summary>
        /// Output trace message data as a string
        /// in XML format.
        /// </summary>
        /// <returns>a trace message string</returns>
        public string ToXmlString()
        {
            // Produces the same wrapped, indented layout that TraceTextFilePublisher appends to
            // its file. No XML declaration is written, since WriteStartDocument is never called.
            StringBuilder sb = new StringBuilder();

            StringWriter sw = new StringWriter(sb);
            XmlTextWriter xmlWriter = new XmlTextWriter(sw);
            xmlWriter.Formatting = System.Xml.Formatting.Indented;
            xmlWriter.WriteStartElement("TraceMessage");
            WriteXml(xmlWriter);
            xmlWriter.WriteEndElement();
            // Closing the writer flushes its buffered output into the StringBuilder; reading the
            // builder before this could return incomplete text.
            xmlWriter.Close();
            sw.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Outputs the trace message in clear text, NOT in XML format.
        /// </summary>
        /// <returns></returns>
        public string ToClearTextString()
        {
            // Builds the trailing "key: value; " list. For keys ProcessId = "12" and ThreadId =
            // "7" it yields "ProcessId: 12; ThreadId: 7; ". The collection indexer joins several
            // values under one key with commas.
            StringBuilder additionalInfoBuilder = new StringBuilder();

            if (_additionalInformation != null)
            {
                foreach (string key in _additionalInformation.Keys)
                {
                    additionalInfoBuilder.AppendFormat(CultureInfo.InvariantCulture
                                                       , TRACEMESSAGE_ADDITONALINFO_CLEARTEXT_STRUCT
                                                       , key
                                                       , _additionalInformation[key]);
                }
            }

            // The ID is upper-cased and the level is shown by its enum name. Text fields are
            // inserted unescaped, so a quote inside the body ends up inside the quoted slot. The
            // timestamp is turned into a string before formatting, so it follows the current
            // culture, not the invariant one.
            return String.Format(CultureInfo.InvariantCulture,
                                 TRACEMESSAGE_MESSAGE_CLEARTEXT_STRUCT,
                                 _messageID.ToString().ToUpper(),
                                 _level,
                                 _body,
                                 _category,
                                 _typeName,
                                 _methodName,
                                 _machineName,
                                 _appDomainName,
                                 _threadIdentity,
                                 _windowsIdentity,
                                 _timeStamp.ToString(),
                                 additionalInfoBuilder.ToString());
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Reads Xml data into Trace Message object.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // Elements are matched by name, not position, and missing ones keep their defaults.
            // The wrapper element is the first one reached, whatever its name; an empty one holds
            // nothing. Any unknown element only advances the reader, so children of an unknown
            // element are still visited and matched by name.
            reader.MoveToContent();
            // The wrapper's depth is kept so its closing tag can be told apart from the closing
            // tags of nested elements.
            int depth = reader.Depth;
            // This must be read before Read() moves off the wrapper. For <TraceMessage/> the loop
            // never runs and every field keeps its constructor default.
            bool empty = reader.IsEmptyElement;
            reader.Read();
            while (!empty && !reader.EOF)
            {
                // Consuming the wrapper's closing tag leaves the reader on the following node,
                // as XmlSerializer expects after ReadXml.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                {
                    reader.Read();
                    break;
                }
                else if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                // ReadElementString consumes a whole text-only element, end tag included, so the
                // known cases need no extra Read. An element with child elements makes it throw.
                switch (reader.Name)
                {
                    case "Version":
                        // A value that is not an integer makes XmlConvert throw, and the exception
                        // leaves ReadXml.
                        _version = XmlConvert.ToInt32(reader.ReadElementString("Version"));
                        break;

                    case "MessageID":
                        // A malformed Guid throws here as well.
                        _messageID = XmlConvert.ToGuid(reader.ReadElementString("MessageID"));
                        break;

                    case "Body":
                        _body = reader.ReadElementString("Body");
                        break;

                    case "Category":
                        _category = reader.ReadElementString("Category");
                        break;

                    case "TypeName":
                        _typeName = reader.ReadElementString("TypeName");
                        break;

                    case "MethodName":
                        _methodName = reader.ReadElementString("MethodName");
                        break;

                    case "MachineName":
                        _machineName = reader.ReadElementString("MachineName");
                        break;

                    case "AppDomainName":
                        _appDomainName = reader.ReadElementString("AppDomainName");
                        break;

                    case "ThreadIdentity":
                        _threadIdentity = reader.ReadElementString("ThreadIdentity");
                        break;

                    case "WindowsIdentity":
                        _windowsIdentity = reader.ReadElementString("WindowsIdentity");
                        break;

                    case "TimeStamp":
                        // RoundtripKind matches the mode WriteXml uses, so the DateTimeKind of the
                        // written value, such as Local, is restored.
                        _timeStamp = XmlConvert.ToDateTime(reader.ReadElementString("TimeStamp"), XmlDateTimeSerializationMode.RoundtripKind);
                        break;

                    case "Level":
                        // Matching ignores case, so "error" and "Error" parse alike; a name the
                        // enum does not define throws.
                        _level = (TraceLevel)Enum.Parse(typeof(TraceLevel), reader.ReadElementString("Level"), true);
                        break;

                    case "AdditionalInformation":
                        // An empty <AdditionalInformation/> has no end tag, so the start/end pair
                        // below would not fit it; ReadElementString consumes it in one step.
                        if (reader.IsEmptyElement)
                        {
                            reader.ReadElementString("AdditionalInformation");
                        }
                        else
                        {
                            reader.ReadStartElement("AdditionalInformation");
                            // Scans the children up to the first end tag met. Each Add is expected
                            // to be an empty element, as WriteXml writes it.
                            while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Add")
                                {
                                    // Entries are appended to the existing collection. A key
                                    // already present gains a second value, e.g. existing "a" =
                                    // "1" plus a read "a" = "2" gives "1,2". A missing attribute
                                    // is passed as null.
                                    _additionalInformation.Add(reader.GetAttribute("key"), reader.GetAttribute("value"));
                                }

                                reader.Read();
                            }

                            // Consumes the list's closing tag so the outer loop resumes on the
                            // next sibling.
                            reader.ReadEndElement();
                        }
                        break;

                    default:
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// Read-only: a message built in code always reports 1 unless deserialization brought in
        /// another value.
        /// </summary>
        public int Version
        {
            get { return _version; }
        }

        public Guid MessageID
        {
            get { return _messageID; }
            set { _messageID = value; }
        }

        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        public string AppDomainName
        {
            get { return _appDomainName; }
            set { _appDomainName = value; }
        }

        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        public string MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }

        public string ThreadIdentityName
        {
            get { return _threadIdentity; }
            set { _threadIdentity = value; }
        }

        public string WindowsIdentityName
        {
            get { return _windowsIdentity; }
            set { _windowsIdentity = value; }
        }

        /// <summary>
        /// The setter accepts null and replaces the reference without copying the collection.
        /// </summary>
        public NameValueCollection AdditionalInformation
        {
            get { return _additionalInformation; }
            set { _additionalInformation = value; }
        }

        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public TraceLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies values of a trace message object to another one
        /// </summary>
        /// <returns>A TraceMessage object with all values copied over.</returns>
        public object Clone()
        {
            // MemberwiseClone shares the string fields and keeps the same MessageID, so a clone
            // and its source report one ID.
            TraceMessage copy = (TraceMessage)MemberwiseClone();
            if (_additionalInformation != null)
                copy._additionalInformation = new NameValueCollection(_additionalInformation);
            return copy;
        }

        #endregion

        /// <summary>
        /// Transfers Trace message object int oXML format.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            // Only the child elements are written; the caller supplies the wrapper, as ToXmlString
            // and the text file publisher do. Order is free, since ReadXml matches by name.
            writer.WriteElementString("Version", XmlConvert.ToString(_version));
            // XmlConvert writes the Guid in lower-case hyphenated form; ToClearTextString shows it
            // upper-cased instead.
            writer.WriteElementString("MessageID", XmlConvert.ToString(_messageID));
            // A null string is written as an empty element and is read back as an empty string, so
            // null does not survive a round trip.
            writer.WriteElementString("Body", _body);
            writer.WriteElementString("Category", _category);
            writer.WriteElementString("TypeName", _typeName);
            writer.WriteElementString("MethodName", _methodName);
            writer.WriteElementString("MachineName", _machineName);
            writer.WriteElementString("AppDomainName", _appDomainName);
            writer.WriteElementString("ThreadIdentity", _threadIdentity);
            writer.WriteElementString("WindowsIdentity", _windowsIdentity);
            // RoundtripKind writes a Local time with its offset and a Utc time with a Z suffix,
            // which ReadXml turns back into the same kind.
            writer.WriteElementString("TimeStamp", XmlConvert.ToString(_timeStamp, XmlDateTimeSerializationMode.RoundtripKind));
            // The level is written by name, which ReadXml parses back without regard to case.
            writer.WriteElementString("Level", _level.ToString());

            writer.WriteStartElement("AdditionalInformation");
            // A key with several values is written once with its values joined by commas, so a
            // round trip turns them into a single value. Without a collection the list is empty.
            if (_additionalInformation != null)
                foreach (string key in _additionalInformation.AllKeys)
                {
                    // Each Add has attributes only and no content, so it is written as an empty
                    // element, which is the shape ReadXml expects.
                    writer.WriteStartElement("Add");
                    writer.WriteAttributeString("key", key);
                    writer.WriteAttributeString("value", _additionalInformation[key]);
                    writer.WriteEndElement();
                }
            writer.WriteEndElement();
        }

        /// <summary>
        /// No schema is supplied; XmlSerializer relies only on ReadXml and WriteXml for this type.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }
    }
}
