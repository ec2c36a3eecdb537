using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a filter rule according to text based fields, for example Category or Body.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[Serializable()]
	public class FilterRuleString : FilterRuleBase, IFilterRule, ICloneable
	{
		FilterRuleType _ruleType;
		string _comparisonText;
		bool _matchCase;
		//=====================================================================================================//
		/// <summary>
		/// Default constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleString()
		{
			LicenseManager.Validate(typeof(FilterRuleString));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs a filter rule using the provided information.
		/// </summary>
		/// <param name="assignedItem">The message item to which this rule applies.</param>
		/// <param name="ruleType">The comparison used by this rule.</param>
		/// <param name="comparisonText">The text to compare with.</param>
		/// <param name="matchCase">True if the comparison is case sensitive.</param>
		/// <param name="inverted">True if the rule is inverted.</param>
		/// <param name="enabled">True if the rule is enabled.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleString(TraceMessageItemType assignedItem, FilterRuleType ruleType, string comparisonText, bool matchCase, bool inverted, bool enabled) : base(assignedItem, inverted, enabled)
		{
			LicenseManager.Validate(typeof(FilterRuleString));
			if(!RuleTypeAllowed(ruleType))
				throw new FilterRuleNotCompatibleException("FilterRuleString: The rule used, " + ruleType.ToString() + " is not allowed.");
			_ruleType = ruleType;
			_comparisonText = comparisonText;
			_matchCase = matchCase;
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the <see cref="FilterRuleType"/> of this rule.
		/// </summary>
		public FilterRuleType RuleType
		{
			get {return _ruleType;}
			set
			{
				if(!RuleTypeAllowed(value))
					throw new FilterRuleNotCompatibleException("FilterRuleString.RuleType: The rule used, " + value.ToString() + " is not allowed.");
				_ruleType = value;
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the text to which the chosen trace message field will be compared.
		/// </summary>
		public string ComparisonText
		{
			get {return _comparisonText;}
			set {_comparisonText = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets whether the comparison is case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get {return _matchCase;}
			set {_matchCase = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Determines if the rule type is allowed for a text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool RuleTypeAllowed(FilterRuleType type)
		{
			switch(type)
			{
				case FilterRuleType.Equals :
				case FilterRuleType.Contains :
				case FilterRuleType.None :
					return true;
				default :
					return false;
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Resets rule parameters to default values and also calls reset on base class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Reset()
		{
			base.Reset();
			_comparisonText = "";
		}
		//=====================================================================================================//
		/// <summary>
		/// Evaluates the rule against a message. Returns true if under these rules the message is
		/// accepted. Returns false if the message is discarded, also when the field is missing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RuleSatisfied(TraceMessage message)
		{
			if(!Enabled)
				return true;
			string text = message.GetItem(AssignedTraceMessageItem) as string;
			if(text == null)
				return false;
			StringComparison comparison = _matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			string comparisonText = _comparisonText == null ? "" : _comparisonText;
			bool ret;
			switch(RuleType)
			{
				case FilterRuleType.Equals:
					ret = string.Equals(text, comparisonText, comparison);
					break;
				case FilterRuleType.Contains:
					ret = text.IndexOf(comparisonText, comparison) >= 0;
					break;
				default:
					ret = true;
					break;
			}
			if(Inverted)
				ret = !ret;
			return ret;
		}
		//=====================================================================================================//
		/// <summary>
		/// Creates a free standing copy of this object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual object Clone()
		{
			return new FilterRuleString(this.AssignedTraceMessageItem, this.RuleType, this.ComparisonText, this.MatchCase, this.Inverted, this.Enabled);
		}
	}
	//=====================================================================================================//
}
