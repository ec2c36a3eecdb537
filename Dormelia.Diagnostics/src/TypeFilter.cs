//***********************************************************************
// Assembly         : Dormelia.Diagnostics.TraceComLib
// Created          : 10-25-2006
//
// Description      : Filter class
//
//***********************************************************************

using System;
using System.Collections;

namespace Dormelia.Diagnostics
{
    /// <summary>
    /// Type Filter class
    /// </summary>
    internal class TypeFilter
    {
        /// <summary>
        /// Hashtable containing type names and tracelevel.
        /// </summary>
        private Hashtable _types = new Hashtable();

        /// <summary>
        /// Constructor takes the filter settings as argument.
        /// </summary>
        /// <param name="filterSettings">Filter Settings</param>
        public TypeFilter(FilterSettingCollection filterSettings)
        {
            // Later entries for the same type name overwrite earlier ones.
            foreach (FilterSetting s in filterSettings)
            {
                AddType(s.TypeName, (TraceLevel)s.Level);
            }
        }

        /// <summary>
        /// Adds a type to the hashtable 
        /// </summary>
        /// <param name="typeNname">type name</param>
        /// <param name="level">Trace Level</param>
        public void AddType(string typeNname, TraceLevel level)
        {
            if (_types.Contains(typeNname))
                _types[typeNname] = level;
            else
                _types.Add(typeNname, level);
        }

        /// <summary>
        /// Checks if a given type is contained in the hashtable
        /// </summary>
        /// <param name="typeNname">type name to check for</param>
        /// <returns>Bool value indicating result of the check.</returns>
        public bool ContainsType(string typeNname)
        {
            return _types.Contains(typeNname);
        }

        /// <summary>
        /// This check determines whether the TraceLevel associated with the given
        /// type name means publishing should occur.
        /// </summary>
        /// <param name="typeName">type name for the trace message</param>
        /// <param name="level">tracing level</param>
        /// <returns>true if publish should occur, false otherwise.</returns>
        public bool IsValidToPublish(string typeName, TraceLevel level)
        {
            bool isValid = false;
            int iTraceLevel = (int)level;
            int iSettingValue = 0;

            // If trace level is Off, then the library is off and we don't publish.
            if (level == TraceLevel.Off)
                return false;

            // To keep the downstream code simpler, type name can never be null.
            if (typeName == null)
                typeName = String.Empty;

            // An exact type entry wins over the "*" wildcard even when it disables the type. A
            // setting of 0 or less blocks publishing without falling back to "*".
            if (_types.Contains(typeName))
            {
                iSettingValue = (int)_types[typeName];
                // A message passes when its level number is not above the configured one. With a
                // setting of 3, levels 1 to 3 publish and 4 does not. A type with no entry, and no
                // "*" entry, never publishes.
                if (iSettingValue > 0 && iTraceLevel <= iSettingValue)
                    isValid = true;
            }
            else if (_types.Contains("*"))
            {
                iSettingValue = (int)_types["*"];
                if (iSettingValue > 0 && iTraceLevel <= iSettingValue)
                    isValid = true;
            }
            return isValid;
        }
    }
}
