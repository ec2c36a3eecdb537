/*
 * Checks the monitor's filter rules against single messages: first a string rule on its own, then
 * the standard rule set, which lets everything through until some of its rules are switched on.
 * Once rules are enabled, a message must satisfy each of them.
 */
using System.Linq;
using Dormelia.Diagnostics;
using Dormelia.Diagnostics.TraceMonitor.Connectivity;
using Dormelia.Diagnostics.TraceMonitor.Filtering;
using Xunit;

namespace Dormelia.Tests
{
	public class MonitorFilterTests
	{
		/// <summary>
		/// Builds a string rule with the defaults most assertions want: case ignored, not inverted,
		/// enabled. Named arguments change one flag at a time.
		/// </summary>
		private static FilterRuleString Rule(TraceMessageItemType item, FilterRuleType type, string text, bool matchCase = false, bool inverted = false, bool enabled = true)
		{
			return new FilterRuleString(item, type, text, matchCase, inverted, enabled);
		}

		[Fact]
		public void StringRule_ComparesTheAssignedField()
		{
			// The licence state is static, and other tests leave it set to other values, so it is
			// granted here first.
			Monitor.Grant(LicenseState.Licensed);
			// The body is "Order Placed" and the category "Shop". No title is set, and the two
			// Title rules below rely on that.
			TraceMessage message = new TraceMessage("Order Placed", "Shop", TraceLevel.Warning);

			// Equals ignores case unless matchCase is set, but it compares the whole field:
			// "Order" alone does not equal "Order Placed".
			Assert.True(Rule(TraceMessageItemType.Body, FilterRuleType.Equals, "order placed").RuleSatisfied(message));
			Assert.False(Rule(TraceMessageItemType.Body, FilterRuleType.Equals, "order placed", matchCase: true).RuleSatisfied(message));
			Assert.False(Rule(TraceMessageItemType.Body, FilterRuleType.Equals, "Order").RuleSatisfied(message));
			Assert.True(Rule(TraceMessageItemType.Body, FilterRuleType.Contains, "Placed", matchCase: true).RuleSatisfied(message));
			Assert.False(Rule(TraceMessageItemType.Category, FilterRuleType.Contains, "Bank").RuleSatisfied(message));
			// Inverting turns the passing Contains match on "Placed" into a rejection.
			Assert.False(Rule(TraceMessageItemType.Body, FilterRuleType.Contains, "Placed", inverted: true).RuleSatisfied(message));
			// A disabled rule passes this message even though "other" differs from the body.
			Assert.True(Rule(TraceMessageItemType.Body, FilterRuleType.Equals, "other", enabled: false).RuleSatisfied(message));
			// a field the message does not carry rejects it, inverted or not
			Assert.False(Rule(TraceMessageItemType.Title, FilterRuleType.Contains, "").RuleSatisfied(message));
			Assert.False(Rule(TraceMessageItemType.Title, FilterRuleType.Contains, "", inverted: true).RuleSatisfied(message));
			// A string rule takes no ordering comparison: the constructor itself throws for
			// GreaterThan.
			Assert.Throws<FilterRuleNotCompatibleException>(() => Rule(TraceMessageItemType.Body, FilterRuleType.GreaterThan, "a"));
		}

		[Fact]
		public void StandardRules_FilterOnlyThroughTheEnabledRules()
		{
			Monitor.Grant(LicenseState.Licensed);
			FilterRuleCollection rules = new FilterRuleCollection();
			// With no rule enabled, FilteringEnabled is false and even a Verbose message from
			// "Bank" passes.
			rules.FillStandardRules();
			IFilterRule[] all = rules.Cast<IFilterRule>().ToArray();

			Assert.False(rules.FilteringEnabled);
			Assert.Contains(all, r => r is FilterRuleString && r.AssignedTraceMessageItem == TraceMessageItemType.Category);
			Assert.Contains(all, r => r is FilterRuleDate && r.AssignedTraceMessageItem == TraceMessageItemType.TimeStamp);
			Assert.Contains(all, r => r is FilterRuleLevel && r.AssignedTraceMessageItem == TraceMessageItemType.Level);
			Assert.DoesNotContain(all, r => r.AssignedTraceMessageItem == TraceMessageItemType.DateNow || r.AssignedTraceMessageItem == TraceMessageItemType.GuiThread);
			Assert.True(rules.RulesSatisfied(new TraceMessage("any", "Bank", TraceLevel.Verbose)));

			// Single throws unless exactly one standard level rule uses SmallerOrEqualThan. Set to
			// Warning, that rule lets the Error message below pass and refuses the Verbose one.
			FilterRuleLevel level = all.OfType<FilterRuleLevel>().Single(r => r.RuleType == FilterRuleType.SmallerOrEqualThan);
			level.ComparisonLevel = TraceLevel.Warning;
			level.Enabled = true;
			FilterRuleString category = all.OfType<FilterRuleString>().Single(r => r.AssignedTraceMessageItem == TraceMessageItemType.Category && r.RuleType == FilterRuleType.Contains);
			category.ComparisonText = "Shop";
			category.Enabled = true;

			// Enabling these two rules is enough to turn FilteringEnabled on.
			Assert.True(rules.FilteringEnabled);
			// Both enabled rules must hold: Error with a category containing "Shop" passes, while
			// a Verbose level or the "Bank" category alone is enough to refuse.
			Assert.True(rules.RulesSatisfied(new TraceMessage("paid", "Shop.Cart", TraceLevel.Error)));
			Assert.False(rules.RulesSatisfied(new TraceMessage("paid", "Shop.Cart", TraceLevel.Verbose)));
			Assert.False(rules.RulesSatisfied(new TraceMessage("paid", "Bank", TraceLevel.Error)));
		}
	}
}
