/*
 * Configuration for one publisher entry. TraceManager loads the type named by assembly and type,
 * wraps it in a PublisherWorker stored under Key, and its filter thread skips any entry whose Mode
 * is Off. The nested attributes become the name/value pairs passed to each Publish call, and the
 * nested filters decide which messages reach this worker.
 */
using System.Configuration;


namespace Dormelia.Diagnostics
{
    #region AppSettings

    public class PublisherSettings: ConfigurationElement
    {

        public PublisherSettings() : base()
        {
        }
        public PublisherSettings(string key): base()
        {
            this.Key = key;
        }


        #region key Parameter Implementation
        /// <summary>
        /// Key identifies the entry in PublisherSettingsCollection and in TraceManager's worker
        /// table; if two entries share a key, TraceManager keeps only the worker it created first.
        /// </summary>
        [ConfigurationProperty("key", IsRequired = true, IsKey = true)]
        public string Key
        {
            get
            {
                return ((string)(base["key"]));
            }
            set
            {
                base["key"] = value;
            }
        }
        #endregion
        #region mode Parameter Implementation
        [ConfigurationProperty("mode", IsRequired = true)]
        public PublisherMode Mode
        {
            get
            {
                return (PublisherMode)base["mode"];
            }
            set
            {
                base["mode"] = value;
            }
        }
        #endregion
        #region assembly Parameter Implementation
        /// <summary>
        /// Passed with TypeName to AppDomain.CreateInstanceAndUnwrap, so the assembly must be
        /// loadable and the type must have a public parameterless constructor. The type must also
        /// implement ITracePublisher for anything to be published.
        /// </summary>
        [ConfigurationProperty("assembly", IsRequired = true)]
        public string AssemblyName
        {
            get
            {
                return ((string)(base["assembly"]));
            }
            set
            {
                base["assembly"] = value;
            }
        }
        #endregion
        #region type Parameter Implementation
        [ConfigurationProperty("type", IsRequired = true)]
        public string TypeName
        {
            get
            {
                return ((string)(base["type"]));
            }
            set
            {
                base["type"] = value;
            }
        }
        #endregion


        #region attributes subsection
        /// <summary>
        /// setting: Attributes
        /// </summary>
        [ConfigurationProperty("attributes", IsDefaultCollection = false, IsRequired = false)]
        public PublisherAttributesCollection Attributes
        {
            get
            {
                return (PublisherAttributesCollection)base["attributes"];
            }
        }
        #endregion

        #region filters Parameter Implementation
        [ConfigurationProperty("filters", IsDefaultCollection = false, IsRequired = false)]
        public FilterSettingCollection Filters
        {
            get
            {
                return ((FilterSettingCollection)(base["filters"]));
            }
        }
        #endregion

    }
    #endregion





}
