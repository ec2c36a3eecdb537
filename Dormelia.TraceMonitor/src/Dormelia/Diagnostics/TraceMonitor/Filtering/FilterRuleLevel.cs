using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Dormelia.Diagnostics.TraceMonitor;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a filter rule according to Levels in the <see cref="TraceLevel"/> enumeration.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	[Serializable()]
	public class FilterRuleLevel : FilterRuleNumber,ICloneable
	{
		//=====================================================================================================//
		/// <summary>
		/// Default contructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleLevel()
		{
			// The rule type and number keep their defaults until set.
			LicenseManager.Validate(typeof(FilterRuleLevel));
		}
		//=====================================================================================================//
		/// <summary>
		/// Constructs a filter rule using the provided information.
		/// </summary>
		/// <param name="assignedItem">The message item to which this rule applies.</param>
		/// <param name="ruleType">The comparison used by this rule.</param>
		/// <param name="comparisonLevel">The level to compare with.</param>
		/// <param name="inverted">True if the rule is inverted.</param>
		/// <param name="enabled">True if the rule is enabled.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleLevel(TraceMessageItemType assignedItem,FilterRuleType ruleType,TraceLevel comparisonLevel, bool inverted,bool enabled) : base(assignedItem,ruleType,(int) comparisonLevel,inverted,enabled)
		{
			// The level is stored as its integer value in the number rule, so comparisons use the
			// numeric order of TraceLevel, where Off is 0 and Verbose is 4.
			LicenseManager.Validate(typeof(FilterRuleLevel));
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the <see cref="TraceLevel"/> to which the selected <see cref="TraceMessageItemType"/> will be compared.
		/// </summary>
		public TraceLevel ComparisonLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return (TraceLevel) ComparisonNumber;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {ComparisonNumber =(int) value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Creates a free standing copy of this object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override object Clone()
		{
			try
			{
				// Builds a FilterRuleLevel rather than the base number rule, so copies in a cloned
				// collection keep their type.
				return new FilterRuleLevel(this.AssignedTraceMessageItem,this.RuleType,(TraceLevel) this.ComparisonNumber,this.Inverted,this.Enabled);
			}
			catch
			{
				return null;
			}
		}
	}
	//=====================================================================================================//
}
