using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Dormelia.Diagnostics.TraceMonitor;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a filter rule according to integer based fields, for example ProcessID etc.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[Serializable()]
	public class FilterRuleNumber : FilterRuleBase,IFilterRule, ICloneable
	{
		FilterRuleType _ruleType;
		int _comparisonNumber;
		//=====================================================================================================//
		/// <summary>
		/// Default constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleNumber()
		{
			LicenseManager.Validate(typeof(FilterRuleNumber));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs a filter rule using the provided information.
		/// </summary>
		/// <param name="assignedItem">The message item to which this rule applies.</param>
		/// <param name="ruleType">The comparison used by this rule.</param>
		/// <param name="comparisonNumber">The number to compare with.</param>
		/// <param name="inverted">True if the rule is inverted.</param>
		/// <param name="enabled">True if the rule is enabled.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleNumber(TraceMessageItemType assignedItem,FilterRuleType ruleType,int comparisonNumber, bool inverted,bool enabled) : base (assignedItem,inverted,enabled)
		{
			LicenseManager.Validate(typeof(FilterRuleNumber));
			
			// Rejects comparisons other than the five orderings and None before any field is
			// stored.
			if(!RuleTypeAllowed(ruleType))
				throw new FilterRuleNotCompatibleException("FilterRuleNumber: The rule used, " + ruleType.ToString() + " is not allowed.");
			_ruleType = ruleType;
			_comparisonNumber = comparisonNumber;
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the <see cref="FilterRuleType"/> of this rule.
		/// </summary>
		public FilterRuleType RuleType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _ruleType;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set 
			{
				// The setter applies the same check as the constructor, so a disallowed type can
				// never be stored through either path.
				if(!RuleTypeAllowed(value))
					throw new FilterRuleNotCompatibleException("Dormelia.Diagnostics.TraceMonitor.Rules.FilterRuleNumber.RuleType: The rule used, " + value.ToString() + " is not allowed.");
				_ruleType =value;
			}
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the number to which the chosen trace message field will be compared.
		/// </summary>
		public int ComparisonNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _comparisonNumber;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_comparisonNumber = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Determines if the rule type is allowed for a number.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool RuleTypeAllowed(FilterRuleType type)
		{
			switch(type)
			{
				case FilterRuleType.Equals : 
				case FilterRuleType.GreaterThan : 
				case FilterRuleType.GreaterOrEqualThan : 
				case FilterRuleType.SmallerThan : 
				case FilterRuleType.SmallerOrEqualThan : 
				case FilterRuleType.None:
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
			base.Reset ();
			// RuleType is left unchanged by a reset.
			_comparisonNumber=0;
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
					// The field is unboxed straight to int, so a field boxed as any other numeric
					// or enum type throws here and the catch rejects the message.
					int cmp = (int)message.GetItem(AssignedTraceMessageItem);
					switch(RuleType)
					{
						case FilterRuleType.Equals:
							if(cmp == ComparisonNumber)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.GreaterOrEqualThan:
							if(cmp >= ComparisonNumber)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.GreaterThan:
							if(cmp > ComparisonNumber)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.SmallerOrEqualThan:
							if(cmp <= ComparisonNumber)
								ret = true;
							else
								ret = false;
							break;
						case FilterRuleType.SmallerThan:
							if(cmp < ComparisonNumber)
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
					// Inversion flips only a successful comparison; exceptions always reject.
					if(Inverted)
						ret = !ret;
					return ret;
				}
				catch
				{
					// Any failure, including a missing field, rejects the message even for an
					// inverted rule.
					return false;
				}
			}
			else return true;
		}
		//=====================================================================================================//
		/// <summary>
		/// Creates a free standing copy of this object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual object Clone()
		{
			// Virtual so the level rule can return its own type when the collection clones its
			// rules.
			try
			{
				return new FilterRuleNumber(this.AssignedTraceMessageItem,this.RuleType,this.ComparisonNumber,this.Inverted,this.Enabled);
			}
			catch
			{
				return null;
			}
		}
	}
	//=====================================================================================================//
}
