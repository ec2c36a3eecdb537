using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Dormelia.Diagnostics.TraceMonitor;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a filter rule which applied to a <see cref="DateTime"/> object.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[Serializable()]
	public class FilterRuleDate : FilterRuleBase,IFilterRule, ICloneable
	{
		FilterRuleType _ruleType;
		FilterRuleDateDetail _ruleDetail;
		DateTime _comparisonDate;
		//=====================================================================================================//
		/// <summary>
		/// Default constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleDate()
		{
			// MinValue makes an unset comparison date sort before every real date.
			LicenseManager.Validate(typeof(FilterRuleDate));
			
			_comparisonDate = DateTime.MinValue;
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs a filter rule using the provided information.
		/// </summary>
		/// <param name="assignedItem">The message item to which this rule applies.</param>
		/// <param name="ruleType">The comparison used by this rule.</param>
		/// <param name="detail">The precision used when comparing dates.</param>
		/// <param name="comparisonDate">The date to compare with.</param>
		/// <param name="inverted">True if the rule is inverted.</param>
		/// <param name="enabled">True if the rule is enabled.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleDate(TraceMessageItemType assignedItem,FilterRuleType ruleType,FilterRuleDateDetail detail,DateTime comparisonDate,bool inverted,bool enabled) : base(assignedItem, inverted,enabled)
		{
			LicenseManager.Validate(typeof(FilterRuleDate));
			
			// Set before the rule type check so the field has a defined value even if the check
			// throws.
			_comparisonDate = DateTime.MinValue;
			if(!RuleTypeAllowed(ruleType))
				throw new FilterRuleNotCompatibleException("FilterRuleNumber: The rule used, " + ruleType.ToString() + " is not allowed.");
			_ruleType = ruleType;
			_ruleDetail = detail;
			_comparisonDate = comparisonDate;
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the <see cref="FilterRuleType"/>.
		/// </summary>
		public FilterRuleType RuleType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _ruleType;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set 
			{
				if(!RuleTypeAllowed(value))
					throw new FilterRuleNotCompatibleException("Filter.Rules.FilterRuleDate.RuleType: The rule used, " + value.ToString() + " is not allowed.");
				_ruleType = value;
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the <see cref="FilterRuleDateDetail"/>.
		/// </summary>
		public FilterRuleDateDetail RuleDetail
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _ruleDetail;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_ruleDetail = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the comparison date used in this filter rule.
		/// </summary>
		public DateTime ComparisonDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _comparisonDate;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_comparisonDate = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Returns true if the rule type is applicable to a date.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool RuleTypeAllowed(FilterRuleType type)
		{
			switch(type)
			{
				case FilterRuleType.Equals: 
				case FilterRuleType.GreaterThan: 
				case FilterRuleType.GreaterOrEqualThan: 
				case FilterRuleType.SmallerThan: 
				case FilterRuleType.SmallerOrEqualThan: 
				case FilterRuleType.None:
					return true;
				default :
					return false;
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Resets rule parameters to default values, also calls reset on base.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Reset()
		{
			base.Reset ();
			_comparisonDate = DateTime.MinValue;
			_ruleDetail = FilterRuleDateDetail.Second;
		}
		//=====================================================================================================//
		/// <summary>
		/// Evaluates the rule against a message. Returns true if under these rules the message is
		/// accepted. Returns false if the message is discarded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RuleSatisfied(TraceMessage message)
		{
			if(Enabled)
			{
				bool ret = false;
				try
				{
					DateTime cmp = (DateTime)message.GetItem(AssignedTraceMessageItem);
					DateTime comp = ComparisonDate;
					// Both dates are truncated to the same precision before comparing, for example
					// at Minute precision 10:15:42 and 10:15:07 compare equal.
					switch(RuleDetail)
					{
						case FilterRuleDateDetail.Second:
							// Rebuilding the value from its parts keeps only the listed components
							// and yields Kind Unspecified, so dates of different kinds compare by
							// their raw values.
							cmp = new DateTime(cmp.Year,cmp.Month,cmp.Day,cmp.Hour,cmp.Minute,cmp.Second,0);
							comp = new DateTime(comp.Year,comp.Month,comp.Day,comp.Hour,comp.Minute,comp.Second,0);
							break;
						case FilterRuleDateDetail.Minute:
							cmp = new DateTime(cmp.Year,cmp.Month,cmp.Day,cmp.Hour,cmp.Minute,0,0);
							comp = new DateTime(comp.Year,comp.Month,comp.Day,comp.Hour,comp.Minute,0,0);
							break;
						case FilterRuleDateDetail.Hour:
							cmp = new DateTime(cmp.Year,cmp.Month,cmp.Day,cmp.Hour,0,0,0);
							comp = new DateTime(comp.Year,comp.Month,comp.Day,comp.Hour,0,0,0);
							break;
						case FilterRuleDateDetail.Day:
							cmp = cmp.Date;
							comp = comp.Date;
							break;
					}
					// None accepts every message before inversion, so an inverted None rule
					// rejects every message.
					switch(RuleType)
					{
						case FilterRuleType.Equals:
							if(cmp == comp)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.GreaterOrEqualThan:
							if(cmp >= comp)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.GreaterThan:
							if(cmp > comp)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.SmallerOrEqualThan:
							if(cmp <= comp)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.SmallerThan:
							if(cmp < comp)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.None:
							ret = true;
							break;
						default :
							ret = false;
							break;
					}
					// Inversion applies only to a successful evaluation; a failure still rejects
					// the message below.
					if(Inverted)
						ret = !ret;
					return ret;
				}
				catch
				{
					// A field that is missing or not a DateTime rejects the message, whether or
					// not the rule is inverted.
					return false;
				}
			}
			else return true;
		}
		//=====================================================================================================//
		/// <summary>
		/// Creates a free standing copy of this filter rule object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			try
			{
				// Goes through the checking constructor, so a rule type that is no longer allowed
				// gives null instead of a copy.
				return new FilterRuleDate(this.AssignedTraceMessageItem,this.RuleType,this.RuleDetail,this.ComparisonDate,this.Inverted,this.Enabled);
			}
			catch
			{
				return null;
			}
		}
	}
	//=====================================================================================================//
}
