/*
 * Configuration element types for two keyed lists. Filter entries are keyed by a type name and
 * carry a level; attribute entries are keyed by a name and carry a string value. Each collection
 * is a basic map, so its children appear directly as repeated filter or attribute tags.
 * PublisherWorker copies the attributes into the name/value pairs handed to a publisher and builds
 * its TypeFilter from the filters. TraceManagementSection reuses the filter collection for the
 * global filter.
 */
using System.Configuration;



namespace Dormelia.Diagnostics
{
    #region AppSettingCollection

    /// <summary>
    /// The tag name and map type set here are repeated by the CollectionType and ElementName
    /// overrides below, so all three must stay in step.
    /// </summary>
    [ConfigurationCollectionAttribute(typeof(FilterSetting), CollectionType = ConfigurationElementCollectionType.BasicMap, AddItemName = "filter")]
    public sealed class FilterSettingCollection : ConfigurationElementCollection
    {
        protected override System.Configuration.ConfigurationElement CreateNewElement()
        {
            return new FilterSetting();
        }

        protected override System.Configuration.ConfigurationElement CreateNewElement(string key)
        {
            return new FilterSetting(key );
        }

        /// <summary>
        /// Elements are keyed by TypeName, so the indexer looks a filter up by its "type" attribute
        /// exactly as written in the configuration.
        /// </summary>
        protected override object GetElementKey(System.Configuration.ConfigurationElement element)
        {
            return ((FilterSetting)(element)).TypeName;
        }

        public override System.Configuration.ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return System.Configuration.ConfigurationElementCollectionType.BasicMap;
            }
        }

        /// <summary>
        /// Returns null when no filter has that type name, as BaseGet does for a missing key.
        /// </summary>
        public FilterSetting this[string key]
        {
            get
            {
                return ((FilterSetting)(BaseGet(key)));
            }
        }

        protected override string ElementName
        {
            get
            {
                return "filter";
            }
        }


    }

    #endregion

    #region FilterSetting

    public sealed class FilterSetting : System.Configuration.ConfigurationElement
    {
        public FilterSetting():base()
        { }

        public FilterSetting(string typeName):base()
        {
            this.TypeName = typeName;
        }


        /// <summary>
        /// IsKey makes "type" the element's identity, and IsRequired makes loading the
        /// configuration fail when a filter omits it.
        /// </summary>
        [ConfigurationProperty("type", IsRequired = true, IsKey = true)]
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

        #region level Parameter Implementation
        /// <summary>
        /// Held as an int rather than a TraceLevel; the TraceLevel values in this namespace run
        /// from Off = 0 to Verbose = 4.
        /// </summary>
        [ConfigurationProperty("level", IsRequired = true)]
        public int Level
        {
            get
            {
                return ((int)(base["level"]));
            }
            set
            {
                base["level"] = value;
            }
        }
        #endregion

    }

    #endregion

    #region PublisherAttributesCollection

    [ConfigurationCollectionAttribute(typeof(PublisherAttribute), CollectionType = ConfigurationElementCollectionType.BasicMap, AddItemName = "attribute")]
    public sealed class PublisherAttributesCollection : ConfigurationElementCollection
    {
        protected override System.Configuration.ConfigurationElement CreateNewElement()
        {
            return new PublisherAttribute();
        }

        protected override System.Configuration.ConfigurationElement CreateNewElement(string key)
        {
            return new PublisherAttribute(key);
        }

        protected override object GetElementKey(System.Configuration.ConfigurationElement element)
        {
            // Attributes are keyed by Name, which is the key a publisher later reads, such as
            // "source" for the event log publisher or "commandtext" for the SQL one.
            return ((PublisherAttribute)(element)).Name;
        }

        public override System.Configuration.ConfigurationElementCollectionType CollectionType
        {
            get
            {
                return System.Configuration.ConfigurationElementCollectionType.BasicMap;
            }
        }

        public PublisherAttribute this[string key]
        {
            get
            {
                return ((PublisherAttribute)(BaseGet(key)));
            }
        }

        protected override string ElementName
        {
            get
            {
                return "attribute";
            }
        }


    }
    #endregion

    #region PublisherAttribute

    public sealed class PublisherAttribute : System.Configuration.ConfigurationElement
    {
        public PublisherAttribute() : base()
        { }

        public PublisherAttribute(string name) : base()
        {
            this.Name = name;
        }


        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get
            {
                return ((string)(base["name"]));
            }
            set
            {
                base["name"] = value;
            }
        }
        /// <summary>
        /// Value is required as well, so an attribute loads only when it carries both a name and a
        /// value.
        /// </summary>
        [ConfigurationProperty("value", IsRequired = true)]
        public string Value
        {
            get
            {
                return ((string)(base["value"]));
            }
            set
            {
                base["value"] = value;
            }
        }

    }



    #endregion

}
