using System;

namespace Dormelia.Diagnostics.TraceMonitor.LicenseApi
{
    internal enum HardwareBand
    {
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        Inbuilt,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        ExternalAssembly,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        HDD
    }
}
namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    internal enum LicenseState
    {
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        NotChecked,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        Licensed,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        EvaluationMode,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        EvaluationExpired,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        LicenseFileNotFound,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        HardwareNotMatched,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        InvalidSignature,
        [System.Reflection.Obfuscation( Exclude = true, StripAfterObfuscation = false )]
        ServerValidationFailed
    }
}
namespace Dormelia.Diagnostics.TraceMonitor.ActivationService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
    public delegate void GetLicenseFileWSCompletedEventHandler(object sender, GetLicenseFileWSCompletedEventArgs e);
}
namespace Dormelia.Diagnostics.TraceMonitor.Connectivity
{
    /// <summary>
    /// A delegate for handling active-connection-change events
    /// </summary>
    public delegate void ActiveConnectionsChangedEventHandler(object sender, ActiveConnectionsChangedEventArgs e);

    /// <summary>
    /// Connection status
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// Connection attempt
        /// </summary>
        Pending,
        /// <summary>
        /// Connected
        /// </summary>
        Connected,
        /// <summary>
        /// Disconnected
        /// </summary>
        Disconnected
    }

    /// <summary>
    /// A delegate for handling connect-status-change events
    /// </summary>
    public delegate void ConnectionStatusChangedEventHandler(object sender, ConnectionStatusChangedEventArgs e);

    /// <summary>
    /// A delegate for handling trace-message-received events
    /// </summary>
    public delegate void TraceMessageReceivedEventHandler(object sender, TraceMessageEventArgs e);
}

namespace Dormelia.Diagnostics.TraceMonitor.Filtering
{
    /// <summary>
    /// Filter types
    /// </summary>
    public enum FilterRuleType
    {
        /// <summary>
        /// No defined rule type
        /// </summary>
        None,
        /// <summary>
        /// Message has to equal one of the filter values
        /// </summary>
        Equals,
        /// <summary>
        /// Message has to contain some of the filter values
        /// </summary>
        Contains,
        /// <summary>
        /// Message value has to be smaller than the Raw-Value (only for Int32 and Time)
        /// </summary>
        SmallerThan,
        /// <summary>
        /// Message value has ot be smaller than or equal to the Raw-Value (only for Int32 and Time)
        /// </summary>
        SmallerOrEqualThan,
        /// <summary>
        /// Message value has to be greater than the Raw-Value (only for Int32 and Time)
        /// </summary>
        GreaterThan,
        /// <summary>
        /// Message value has to be greater than or equal to the raw-value (only for Int32 and Time)
        /// </summary>
        GreaterOrEqualThan
    }

    /// <summary>
    /// Describes public access to a single filter rule
    /// </summary>
    public interface IFilterRule : ICloneable
    {
        /// <summary>
        /// Checks ruleset against message
        /// </summary>
        /// <param name="message">message to check</param>
        /// <returns>
		/// <value>true</value> if succeeded
        /// <value>false</value> in case of failure
        /// </returns>
        bool RuleSatisfied(TraceMessage message);
        /// <summary>
        /// Resets this rule
        /// </summary>
        void Reset();
        /// <summary>
        /// Gets or Sets message item type applied by this rule
        /// </summary>
        TraceMessageItemType AssignedTraceMessageItem
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the rule type of this filter rule
        /// </summary>
        FilterRuleType RuleType
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets whether to invert the result of this rule or not
        /// </summary>
        bool Inverted
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets whether this rule is enabled or not
        /// </summary>
        bool Enabled
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Provides a list of date detail types
    /// </summary>
    public enum FilterRuleDateDetail
    {
        /// <summary>
        /// Second date detail => 1.10.2005 13:49:14 => 14 will be removed
        /// </summary>
        Second,
        /// <summary>
        /// Minute date detail => 1.10.2005 13:49:14 => 49 will be removed
        /// </summary>
        Minute,
        /// <summary>
        /// Hour date detail => 1.10.2005 13:49:14 => 13 will be removed
        /// </summary>
        Hour,
        /// <summary>
        /// Day date detail => 1.10.2005 13:49:14 =>  1 will be removed
        /// </summary>
        Day
    }

    /// <summary>
    /// Event type handling passed messages
    /// </summary>
    public delegate void TraceMessagePassedFilterEventHandler(object sender, Dormelia.Diagnostics.TraceMonitor.Connectivity.TraceMessageEventArgs e);
}

namespace Dormelia.Diagnostics.TraceMonitor.Messaging
{
    /// <summary>
    /// Handles message count event arg
    /// </summary>
    public delegate void MessageCountChangedEventHandler(object sender, MessageCountEventArgs e);
}

namespace Dormelia.Diagnostics.TraceMonitor.Presentation
{
    /// <summary>
    /// Event delegate type for sorting events
    /// </summary>
    /// <param name="sender">sender of event</param>
    /// <param name="e">additional event arg object</param>
    public delegate void SortingChangedEventHandler(object sender, EventArgs e);
}

namespace Dormelia.Diagnostics.TraceMonitor.StateManagement
{
    /// <summary>
    /// Message routing type
    /// </summary>
    public enum MessageRouting
    {
        /// <summary>
        /// Message routing disabled
        /// </summary>
        Disabled,
        /// <summary>
        /// Filter mode disabled
        /// </summary>
        PassThrough,
        /// <summary>
        /// Filtered messages completely displayed
        /// </summary>
        SoftFiltered,
        /// <summary>
        /// Not filtered messages removed, filter messages still there
        /// </summary>
        HardFiltered
    }
}

namespace Dormelia.Diagnostics.TraceMonitor.UI
{
    /// <summary>
    /// Dialog button set
    /// </summary>
    public enum DialogButtons
    {
        /// <summary>
        /// OK button
        /// </summary>
        OK,
        /// <summary>
        /// Cancel button
        /// </summary>
        Cancel,
        /// <summary>
        /// OK,Cange button pair
        /// </summary>
        OKCancel,
        /// <summary>
        /// Yes button
        /// </summary>
        Yes,
        /// <summary>
        /// No button
        /// </summary>
        No,
        /// <summary>
        /// Yes,No button pair
        /// </summary>
        YesNo,
        /// <summary>
        /// Yes,No,Cancel button pair
        /// </summary>
        YesNoCancel,
        /// <summary>
        /// Yes,No,Cancel,No All button pair
        /// </summary>
        YesNoCancelNoAll
    }

    /// <summary>
    /// Dialog icon set
    /// </summary>
    public enum DialogIcon
    {
        /// <summary>
        /// No icon
        /// </summary>
        None,
        /// <summary>
        /// Error icon
        /// </summary>
        Error,
        /// <summary>
        /// Warning icon
        /// </summary>
        Warning,
        /// <summary>
        /// Info icon
        /// </summary>
        Info,
        /// <summary>
        /// Question icon
        /// </summary>
        Question
    }
}
