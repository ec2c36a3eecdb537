using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using Dormelia.Diagnostics.TraceMonitor;

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
	/// <summary>
	/// Represents a base class for all filter rules.
	/// </summary>
	[LicenseProvider(typeof(Licensing.MonitorLicenseProvider))]
	public abstract class FilterRuleBase
	{
		TraceMessageItemType _assignedTraceItem;
		bool _inverted;
		bool _enabled;
		//=====================================================================================================//
		/// <summary>
		/// Default constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleBase()
		{
			// Every rule type validates its license in each constructor, so a derived rule runs
			// the check at both levels.
			LicenseManager.Validate(typeof(FilterRuleBase));
		}
		//=====================================================================================================//
		/// <summary>
		/// Construct a filter rule using provided information. 
		/// </summary>
		/// <param name="assignedItem">The message item to which this rule applies.</param>
		/// <param name="inverted">True if the rule is inverted.</param>
		/// <param name="enabled">True if the rule is enabled.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FilterRuleBase(TraceMessageItemType assignedItem,bool inverted,bool enabled)
		{
			LicenseManager.Validate(typeof(FilterRuleBase));
			
			// The assigned item decides which message field the derived rule reads; the derived
			// rule casts that field to its own type, so pairing a rule with a field of another
			// type makes the rule fail.
			_assignedTraceItem = assignedItem;
			_inverted = inverted;
			_enabled = enabled;
		}
		//=====================================================================================================//
		/// <summary>
		/// Gets or sets the <see cref="TraceMessageItemType"/> to which this rule should be applied.
		/// </summary>
		public TraceMessageItemType AssignedTraceMessageItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _assignedTraceItem;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_assignedTraceItem = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// If Inverted is true this rule will be treated as an inverted rule. That is, the rule will be satisfied
		/// if the match fails.
		/// </summary>
		public bool Inverted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _inverted;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_inverted = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// If Enabled is true this rule will be evaluated against all incoming messages. If it is false
		/// the rule will be ignored.
		/// </summary>
		public bool Enabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {return _enabled;}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {_enabled = value;}
		}
		//=====================================================================================================//
		/// <summary>
		/// Resets rule parameters to their default values and sets <see cref="Enabled"/> and
		/// <see cref="Inverted"/> to false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Reset()
		{
			// Reset leaves the assigned item untouched, so a reset rule still targets the same
			// field.
			_enabled = false;
			_inverted = false;
		}
	}
	//=====================================================================================================//
}
