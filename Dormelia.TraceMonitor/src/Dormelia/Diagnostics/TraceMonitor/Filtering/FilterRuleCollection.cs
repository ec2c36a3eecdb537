using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Dormelia.Diagnostics.TraceMonitor;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a collecion of filter rules.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[XmlInclude(typeof(FilterRuleBase))]
	[XmlInclude(typeof(FilterRuleString))]
	[XmlInclude(typeof(FilterRuleLevel))]
	[XmlInclude(typeof(FilterRuleNumber))]
	[XmlInclude(typeof(FilterRuleDate))]
	[Serializable()]
	public class FilterRuleCollection : ICollection, IList, ICloneable
	{
		ArrayList _filters;
		//=====================================================================================================//
		/// <summary>
		/// Default Constructor. Initializes internal collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleCollection()
		{
			LicenseManager.Validate(typeof(FilterRuleCollection));
			
			_filters = new ArrayList();
		}
		//=====================================================================================================//
		/// <summary>
		/// Evaluates all enabled rules against the given message. Returns true if all rules are satisfied
		/// by the message (including if no rules are enabled), false otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RulesSatisfied(TraceMessage message)
		{
			bool satisfied = true;
			// Every enabled rule is evaluated even after one fails; the result is the AND of all
			// of them, for example three enabled rules giving true, false, true yield false.
			foreach (IFilterRule r in this)
				if(r.Enabled)
					satisfied &= r.RuleSatisfied(message);
			return satisfied;
		}
		//=====================================================================================================//
		/// <summary>
		/// Fills the collection with a standard set of rules which covers all values that can be set on a
		/// message item (and which is available in <see cref="TraceMessage"/>.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FillStandardRules()
		{
			// Builds one disabled rule per field and per allowed comparison, so repeated calls add
			// duplicates rather than replacing existing rules.
			foreach(TraceMessageItemType typ in Enum.GetValues(typeof(TraceMessageItemType)))
			{
				// DateNow and GuiThread are left out of the standard set.
				if(typ == TraceMessageItemType.DateNow || typ == TraceMessageItemType.GuiThread)
					continue;
				Type itemType = TraceMessage.GetItemType(typ);
				foreach(FilterRuleType ruleType in Enum.GetValues(typeof(FilterRuleType)))
				{
					if(ruleType == FilterRuleType.None)
						continue;
					// Fields of any type other than string, DateTime and TraceLevel get no
					// standard rules.
					if(itemType == typeof(string))
					{
						if(FilterRuleString.RuleTypeAllowed(ruleType))
						{
							// String rules are created with an empty comparison text and disabled.
							FilterRuleString rule = new FilterRuleString(typ,ruleType,"",true,false,false);
							Add(rule);
						}
					}
					else if(itemType == typeof(DateTime))
					{
						if(FilterRuleDate.RuleTypeAllowed(ruleType))
						{
							// Date rules start at second precision with DateTime.MinValue as the
							// comparison date, disabled.
							FilterRuleDate rule = new FilterRuleDate(typ,ruleType,FilterRuleDateDetail.Second,DateTime.MinValue,false,false);
							Add(rule);
						}
					}
					else if(itemType == typeof(TraceLevel))
					{
						// Level rules use the number rule's allowed comparisons, since a level is
						// compared as its integer value.
						if(FilterRuleNumber.RuleTypeAllowed(ruleType))
						{
							FilterRuleLevel rule = new FilterRuleLevel(typ,ruleType,TraceLevel.Verbose,false,false);
							Add(rule);
						}
					}
				}
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Determines whether filtering is enabled or switched off. If all rules are disabled filtering is
		/// considered switched off.
		/// </summary>
		public bool FilteringEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// True as soon as at least one rule is enabled; an empty collection reports false.
				bool enabled = false;
				foreach(IFilterRule r in _filters)
					enabled |= r.Enabled;
				return enabled;
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets a value indicating whether the collection is read only.
		/// </summary>
		public bool IsReadOnly 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _filters.IsReadOnly;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets (and sets) an object in the collection at the provided index.
		/// </summary>
		public object this[int index]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _filters[index];}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_filters[index] = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Removes one object from the collection at the provided index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index)
		{
			_filters.RemoveAt(index);
		}
		//=====================================================================================================//
		/// <summary>
		/// Inserts one object to the collection at the provided index. The object must be an
		/// <see cref="IFilterRule"/> otherwise FilterRulesOnlyException is thrown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index,object value)
		{
			// The type check keeps enumeration with IFilterRule casts from failing.
			if(value is IFilterRule)
			{
				_filters.Insert(index,value);
			}
			else throw new FilterRulesOnlyException("Filter.Insert - Only IFilterRules can be added");
		}
		//=====================================================================================================//
		/// <summary>
		/// Removes one object from the collection. If the value does not
		/// exist in the collection nothing happens.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(object value)
		{
			_filters.Remove(value);
		}
		//=====================================================================================================//
		/// <summary>
		/// Determines whether the collection contains an object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(object value)
		{
			return _filters.Contains(value);
		}
		//=====================================================================================================//
		/// <summary>
		/// Clears the collection of all filters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			_filters.Clear();
		}
		//=====================================================================================================//
		/// <summary>
		/// Returns the index for a given rule. 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int IndexOf(object value)
		{
			return _filters.IndexOf(value);
		}
		//=====================================================================================================//
		/// <summary>
		/// Adds a rule to the collection, the rule must be of type <see cref="IFilterRule"/>.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Add(object value)
		{
			if(value is IFilterRule)
				return _filters.Add(value);
			else throw new FilterRulesOnlyException("FilterRules.Add - Only IFilterRule objects can be added.");
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets a value indicating whether the collection is a fized size collection.
		/// </summary>
		public bool IsFixedSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _filters.IsFixedSize;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets a value indicating whether the collection is synchronized.
		/// </summary>
		public bool IsSynchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _filters.IsSynchronized;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets the count of rules in this collection.
		/// </summary>
		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _filters.Count;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Copies the rules of the collection to an array, starting at the provided index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(Array array,int index)
		{
			_filters.CopyTo(array,index);
		}
		//=====================================================================================================//
		/// <summary>
		/// Synchonization object (object lock).
		/// </summary>
		public object SyncRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _filters.SyncRoot;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Returns an enumerator used to enumerate the rules in the collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator GetEnumerator()
		{
			return _filters.GetEnumerator();
		}
		//=====================================================================================================//
		/// <summary>
		/// Clones the collection and returns an object with the same rules.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			FilterRuleCollection rules = new FilterRuleCollection();
			IFilterRule rule;

			foreach(IFilterRule r in _filters)
			{
				// A rule whose Clone returns null is left out, so the copy can hold fewer rules
				// than the source.
				rule = (IFilterRule)r.Clone();
				if(rule != null)
					rules.Add(rule);
			}
			return rules;
		}
	}
	//=====================================================================================================//
}
