using System;
using System.Configuration;
using System.Collections.Specialized;

namespace Dormelia.Diagnostics
{
    #region Public Types, Enums, Delegates, and Interfaces

    #region enum TraceLevel

    /// <summary>
    /// Declared in this namespace, so code here uses it rather than System.Diagnostics.TraceLevel.
    /// Both have the same names and values 0 to 4.
    /// </summary>
    public enum TraceLevel
    {
        Off = 0,
        Error = 1,
        Warning = 2,
        Information = 3,
        Verbose = 4
    }
    #endregion

    #region enum PublisherMode
	
    /// <summary>
    /// In Off mode the filter thread skips the publisher, but its worker is still created and
    /// started.
    /// </summary>
    public enum PublisherMode
    {
        Off = 0,
        On = 1,
    }
    #endregion

    #region Interface ITracePublisher
    /// <summary>
    /// Public interface for tracemanager publishers. Every filter implementation must implement
    /// the ITracePublisher interface.
    /// </summary>
    public interface ITracePublisher
    {
        /// <summary>
        /// This method is called by a publisher worker thread in the publication
        /// process of trace messages.
        /// </summary>
        /// <param name="traceMsg">The Trace Message</param>
        /// <param name="configSettings">Additional configuration stuff fot the publische
        /// as name value pairs.
        /// The framework loads the settings in the trace.setup.config file.
        /// </param>
        void Publish(TraceMessage traceMsg, NameValueCollection configSettings);
    }
    #endregion
    #endregion

	#region ITraceSvr interface
	public interface ITraceSvr
	{
        #region Unparsed XmlDocComments
		/// <summary>
		/// The Publish method receives a TraceMsg object that is then processed by all registered TracePublisher
		/// instances. 
		/// </summary>
		/// <param name="traceMsg"></param>
        #endregion
        void Publish(TraceMessage traceMsg);
		
        #region Unparsed XmlDocComments
		/// <summary>
		/// Client trace handlers can subscribe to the Publish method. 
		/// </summary>
		/// <param name="handler">A delegate that represents the trace event handler.</param>
        #endregion
        void Subscribe(TraceHandler handler);
		
        #region Unparsed XmlDocComments
		/// <summary>
		/// Event unsubscription is possible to.
		/// </summary>
		/// <param name="handler">A delegate that represents the trace event handler.</param>
        #endregion
        void Unsubscribe(TraceHandler handler);
		
        bool Ping(TraceHandler handler);
	}
    #endregion
	
    #region TraceHandler Delegate
    /// <summary>
	/// A trace event handler method
	/// </summary>
	public delegate void TraceHandler(object sender, TraceEventArgs args);
    #endregion

    #region Public Types, Enums, Methods, Constructors, and Operators

    #region Config Sections

    #region TraceManagementSection
    /// <summary>
    /// Read from the "traceManagement" section by TraceAgent's static constructor.
    /// </summary>
    public class TraceManagementSection : ConfigurationSection
    {
        public TraceManagementSection()
        {
        }

        #region mode
        /// <summary>
        /// setting: Mode
        /// </summary>
        [ConfigurationProperty("mode", IsRequired = true)]
        public TraceMode Mode
        {
            get
            {
                // TraceMode.Off makes TraceManager.Write drop every message.
                return (TraceMode)base["mode"];
            }
            set
            {
                base["mode"] = value;
            }
        }
        #endregion

        #region isContextGatheringEnabled 

        /// <summary>
        /// setting: IsContextGatheringEnabled
        /// </summary>
        [ConfigurationProperty("isContextGatheringEnabled", IsRequired = false, DefaultValue = true)]
        public bool IsContextGatheringEnabled
        {
            get
            {
                return (bool)base["isContextGatheringEnabled"];
            }
            set
            {
                base["isContextGatheringEnabled"] = value;
            }
        }

        #endregion

        #region defaultCategory
        /// <summary>
        /// setting: DefaultCategory
        /// </summary>
        [ConfigurationProperty("defaultCategory", IsRequired = false, DefaultValue = null)]
        public string DefaultCategory
        {
            get
            {
                return (string)base["defaultCategory"];
            }
            set
            {
                base["defaultCategory"] = value;
            }
        }
        #endregion

        #region maxQueueSize
        /// <summary>
        /// setting: MaxQueueSize
        /// </summary>
        [ConfigurationProperty("maxQueueSize", IsRequired = false, DefaultValue = 10000)]
        public int MaxQueueSize
        {
            // Upper bound shared by the inbox and every publisher outbox. Once a queue holds more
            // than this many messages, new ones are dropped.
            get
            {
                return (int)base["maxQueueSize"];
            }
            set
            {
                base["maxQueueSize"] = value;
            }
        }

        #endregion

        #region resumeQueueSize
        /// <summary>
        /// setting: ResumeQueueSize
        /// </summary>
        [ConfigurationProperty("resumeQueueSize", IsRequired = false, DefaultValue = 6000)]
        public int ResumeQueueSize
        {
            // Kept below MaxQueueSize so a full queue drains before queueing resumes. Queueing
            // restarts once a queue holds this many messages or fewer, and only on the next
            // enqueue attempt.
            get
            {
                return (int)base["resumeQueueSize"];
            }
            set
            {
                base["resumeQueueSize"] = value;
            }
        }

        #endregion
        #region publishers
        // define the publishers
        [ConfigurationProperty("publishers", IsDefaultCollection = false, IsRequired = true)]
        public PublisherSettingsCollection Publishers
        {
            get
            {
                // Required; each element is keyed by its key attribute, which also keys the worker
                // table in TraceManager.
                return ((PublisherSettingsCollection)(base["publishers"]));
            }
        }
        #endregion

        #region filters
        // define the filters
        [ConfigurationProperty("filters", IsDefaultCollection = false, IsRequired = false)]
        public FilterSettingCollection Filters
        {
            get
            {
                // Global filter, applied in TraceManager.Write before any publisher filter.
                return ((FilterSettingCollection)(base["filters"]));
            }
        }
        #endregion
    }
    #endregion    


    #region PublisherSettingsCollection
    /// <summary>
    /// Elements are written as &lt;publisher&gt; and keyed by Key.
    /// </summary>
    [ConfigurationCollectionAttribute(typeof(PublisherSettings), AddItemName = "publisher", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    public sealed class PublisherSettingsCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new PublisherSettings();
        }

        /// <summary>
        /// Lets the configuration system create an element from its key alone.
        /// </summary>
        protected override ConfigurationElement CreateNewElement(string key)
        {
            return new PublisherSettings(key);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((PublisherSettings)(element)).Key;
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return ConfigurationElementCollectionType.BasicMap;
            }
        }

        public PublisherSettings this[string key]
        {
            get
            {
                return ((PublisherSettings)(BaseGet(key)));
            }
        }

        protected override string ElementName
        {
            get
            {
                return "publisher";
            }
        }
    }

    #endregion
    #endregion
    #endregion
}
