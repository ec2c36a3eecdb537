/*
 * Keeps the monitor's settings in one mutable object: booleans, integers, two strings, a
 * SortedList, a start time, three view descriptions and a request filter. Construction runs the
 * licensing bootstrap first, then seeds only four fields: the start time, the license value, an
 * empty license list and the message filter. Every other field keeps its type's default. Each
 * value is read and written through a Get/Set method pair that copies it straight to or from its
 * private field, with no validation, locking or change notification, so a getter returns exactly
 * what the last setter stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace b
{
    /// <summary>
    /// Internal, so only code in this assembly can see it; each instance has its own start time and
    /// license list, so settings are shared only by passing the same object around.
    /// </summary>
    internal class MonitorSettings
    {
        /// <summary>
        /// Like every accessor here, it is marked NoInlining, so the JIT keeps each as a real call
        /// instead of copying its body into the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal MonitorSettings()
        {
            // This runs before any field is seeded, so the bootstrap has run by the time
            // LicenseCheck.LastResult is read below; unlike the other constructors in this
            // namespace set, no LicenseManager.Validate call comes before it.
            global::Licensing.Bootstrap.Initializer.EnsureInitialized();
            // Initialize member variables
            _startTime = DateTime.Now;
            // Copies the string reference LastResult holds at this moment; a later change to
            // LastResult does not reach this field, and SetLicenseValue is the only way to change
            // it afterward.
            _licenseValue = global::Licensing.Validation.LicenseCheck.LastResult;
            // Starts empty but non-null, so GetLicenseList can be enumerated right away;
            // SortedList keeps keys in sorted order, throws on a duplicate key in Add and needs
            // keys that compare with each other.
            _licenseList = new System.Collections.SortedList();
            // The filter starts from a fixed string-table entry rather than null; SetMessageFilter
            // later accepts any string, null included, without checking it.
            _messageFilter = ProtectedStrings.StringTable.Get(0);
        }

        /// <summary>
        /// Holds local time from DateTime.Now, so comparing it with a UTC value is off by the
        /// machine's offset, e.g. two hours at UTC+2; SetStartTime overwrites it without any check.
        /// </summary>
        private DateTime _startTime;

        // Returns the .NET Runtime's memory view description
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public ViewDescription GetMemoryView() { return _memoryView; }
        // Assigns a .NET Runtime's memory view description
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMemoryView(ViewDescription e) { _memoryView = e; }
        // Returns the .NET Runtime's thread sync description
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public ViewDescription GetThreadSyncView() { return _threadSyncView; }
        // Assigns a .NET Runtime's  thread sync description
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetThreadSyncView(ViewDescription e) { _threadSyncView = e; }
        // Returns the .NET Runtime's interop view description
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public ViewDescription GetInteropView() { return _interopView; }
        // Assigns a .NET Runtime's interop view description
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetInteropView(ViewDescription e) { _interopView = e; }

        // Returns the http service request message view filter
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public RequestViewFilter GetRequestViewFilter() { return _requestViewFilter; }
        // Assigns a http service request message view filter
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetRequestViewFilter(RequestViewFilter e) { _requestViewFilter = e; }

        // Returns true to display client request messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowClientRequests() { return _showClientRequests; }
        // Assigns true to display client request messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowClientRequests(bool e) { _showClientRequests = e; }

        // Gets the current request message filter
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public string GetMessageFilter() { return _messageFilter; }
        // Sets the current request message filter
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMessageFilter(string e) { _messageFilter = e; }

        // Returns the start time value
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public DateTime GetStartTime() { return _startTime; }
        // Assigns the start time value
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetStartTime(DateTime e) { _startTime = e; }

        // Returns the preserve previous messages setting, after max messages limit reached.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetPreserveMessages() { return _preserveMessages; }
        // Assigns the preserve previous messages setting, after max messages limit reached.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetPreserveMessages(bool e) { _preserveMessages = e; }
        // Returns the start with previous messages setting, after a monitor activation.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetStartWithPreviousMessages() { return _startWithPreviousMessages; }
        // Assigns the start with previous messages setting, after a monitor activation.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetStartWithPreviousMessages(bool e) { _startWithPreviousMessages = e; }

        // Returns the override max message count for each instance
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMaxMessageCount() { return _maxMessageCount; }
        // Assigns the override max message count for each instance
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMaxMessageCount(int e) { _maxMessageCount = e; }

        // Returns the default max message count for each instance
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetDefaultMaxMessageCount() { return _defaultMaxMessageCount; }
        // Assigns the default max message count for each instance
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetDefaultMaxMessageCount(int e) { _defaultMaxMessageCount = e; }

        // Returns the override start tab client message count for client commands
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetStartTabMessageCount() { return _startTabMessageCount; }
        // Assigns the override start tab client message count for client commands
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetStartTabMessageCount(int e) { _startTabMessageCount = e; }

        // Returns the default start tab client message count for client commands
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetDefaultStartTabMessageCount() { return _defaultStartTabMessageCount; }
        // Assigns the default start tab client message count for client commands
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetDefaultStartTabMessageCount(int e) { _defaultStartTabMessageCount = e; }

        // Returns true to mark the main app window active
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetMainWindowActive() { return _mainWindowActive; }
        // Assigns true to mark the main app window active
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetMainWindowActive(bool e) { _mainWindowActive = e; }

        // Returns true to mark previous calls retained.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetRetainPreviousCalls() { return _retainPreviousCalls; }
        // Assigns true to mark previous calls retained.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetRetainPreviousCalls(bool e) { _retainPreviousCalls = e; }

        /// <summary>
        /// The IntOption1 to IntOption4 and BoolOption1 to BoolOption4 pairs are plain storage:
        /// nothing in this class reads or acts on them, and they start at 0 and false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetIntOption1() { return _intOption1; }
        /// <summary>
        /// Accepts any int, negatives included; the value is stored as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetIntOption1(int e) { _intOption1 = e; }

        /// <summary>
        /// Returns false until SetBoolOption1 runs, because the constructor does not seed it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetBoolOption1() { return _boolOption1; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetBoolOption1(bool e) { _boolOption1 = e; }

        /// <summary>
        /// There is no range check: SetIntOption2(-1) stores -1, and this getter then returns -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetIntOption2() { return _intOption2; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetIntOption2(int e) { _intOption2 = e; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetIntOption3() { return _intOption3; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetIntOption3(int e) { _intOption3 = e; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetIntOption4() { return _intOption4; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetIntOption4(int e) { _intOption4 = e; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetBoolOption2() { return _boolOption2; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetBoolOption2(bool e) { _boolOption2 = e; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetBoolOption3() { return _boolOption3; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetBoolOption3(bool e) { _boolOption3 = e; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetBoolOption4() { return _boolOption4; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetBoolOption4(bool e) { _boolOption4 = e; }

        /// <summary>
        /// Both message-retention flags start false; this class only stores them, so any effect at
        /// the message limit or on activation depends on the code that reads them.
        /// </summary>
        private bool _preserveMessages;
        private bool _startWithPreviousMessages;

        /// <summary>
        /// _maxMessageCount and _defaultMaxMessageCount are separate fields that both start at 0,
        /// and nothing here falls back from one to the other.
        /// </summary>
        private int _maxMessageCount;
        /// <summary>
        /// For example, SetDefaultMaxMessageCount(500) leaves GetMaxMessageCount returning 0 until
        /// SetMaxMessageCount is called, so a caller that wants the default when no override is set
        /// has to choose between them itself.
        /// </summary>
        private int _defaultMaxMessageCount;

        /// <summary>
        /// This follows the same pairing as the max counts: the start-tab override and its default
        /// are separate fields, and both start at 0.
        /// </summary>
        private int _startTabMessageCount;
        /// <summary>
        /// This is an int rather than a flag, so any value can be stored here; its accessors sit at
        /// the very end of the class.
        /// </summary>
        private int _traceReportSuppress;
        /// <summary>
        /// SetDefaultStartTabMessageCount(50) followed by GetStartTabMessageCount() still returns
        /// 0, because the two fields are never synchronized.
        /// </summary>
        private int _defaultStartTabMessageCount;
        /// <summary>
        /// Starts false and changes only through SetMainWindowActive; nothing in this class ties it
        /// to any actual window state.
        /// </summary>
        private bool _mainWindowActive;
        private bool _retainPreviousCalls;

        /// <summary>
        /// Each option field keeps its default until its own setter runs, and no setter touches any
        /// other field.
        /// </summary>
        private int _intOption1;
        private bool _boolOption1;

        private int _intOption2;

        private int _intOption3;
        private int _intOption4;

        private bool _boolOption2;
        private bool _boolOption3;

        private bool _boolOption4;

        /// <summary>
        /// Returns the last stored string. At first this is the LastResult value copied in the
        /// constructor, which is null if LastResult was null then.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public string GetLicenseValue() { return _licenseValue; }
        /// <summary>
        /// Replaces the constructor's copy without validation, so null or an empty string is stored
        /// as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLicenseValue(string e) { _licenseValue = e; }
        /// <summary>
        /// This is the only license-related value the constructor reads from outside the class, and
        /// later reads return this copy instead of the live result.
        /// </summary>
        private string _licenseValue;

        // Returns the software licensing list
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.SortedList GetLicenseList() { return _licenseList; }
        // Assigns the software licensing list
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLicenseList(System.Collections.SortedList e) { _licenseList = e; }
        /// <summary>
        /// Handed out by reference: GetLicenseList returns this same SortedList, so entries one
        /// caller adds are seen by every other holder. SortedList is not synchronized for
        /// concurrent writers.
        /// </summary>
        private System.Collections.SortedList _licenseList;

        /// <summary>
        /// The three view descriptions have no initializer, so each keeps its type's default until
        /// its setter runs, and each getter returns the stored value as is.
        /// </summary>
        private ViewDescription _memoryView;
        private ViewDescription _threadSyncView;
        private ViewDescription _interopView;


        /// <summary>
        /// The constructor does not seed this either, so GetRequestViewFilter returns the type's
        /// default until SetRequestViewFilter stores a value.
        /// </summary>
        private RequestViewFilter _requestViewFilter;

        /// <summary>
        /// Starts false and changes only through SetShowClientRequests.
        /// </summary>
        private bool _showClientRequests;

        /// <summary>
        /// One of only two string settings, alongside the license value, and the only one seeded
        /// from the string table.
        /// </summary>
        private string _messageFilter;

        /// <summary>
        /// Starts false and changes only through SetTerminationFilter.
        /// </summary>
        private bool _terminationFilter;
        // Gets the wild carded client termination pattern filter
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetTerminationFilter() { return _terminationFilter; }
        // Sets the wild carded client termination pattern filter
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetTerminationFilter(bool e) { _terminationFilter = e; }

        /// <summary>
        /// The six show-message flags (memory, type, thread, network, process, app domain) are
        /// separate bools that all start false, and setting one never changes another.
        /// </summary>
        private bool _showMemoryMessages;

        private bool _showTypeMessages;

        private bool _showThreadMessages;

        private bool _showNetworkMessages;

        private bool _showProcessMessages;
        // Gets true to display .NET memory messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowMemoryMessages() { return _showMemoryMessages; }
        // Sets true to display .NET memory messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowMemoryMessages(bool e) { _showMemoryMessages = e; }

        // Gets true to display .NET type messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowTypeMessages() { return _showTypeMessages; }
        // Sets true to display .NET type messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowTypeMessages(bool e) { _showTypeMessages = e; }

        // Gets true to display .NET thread messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowThreadMessages() { return _showThreadMessages; }
        // Sets true to display .NET thread messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowThreadMessages(bool e) { _showThreadMessages = e; }

        // Gets true to display network activity messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowNetworkMessages() { return _showNetworkMessages; }
        // Sets true to display network activity messages
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowNetworkMessages(bool e) { _showNetworkMessages = e; }

        // Gets true to display runtime process activity messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowProcessMessages() { return _showProcessMessages; }
        // Sets true to display runtime process activity messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowProcessMessages(bool e) { _showProcessMessages = e; }

        // Gets true to display application domain switch messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool GetShowAppDomainMessages() { return _showAppDomainMessages; }
        // Sets true to display application domain switch messages
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetShowAppDomainMessages(bool e) { _showAppDomainMessages = e; }

        /// <summary>
        /// This flag is declared apart from the other five but behaves the same way: it stays false
        /// until SetShowAppDomainMessages stores true.
        /// </summary>
        private bool _showAppDomainMessages;
        
        // Returns the override trace report suppress setting
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetTraceReportSuppress() { return _traceReportSuppress; }
        // Assigns the override trace report suppress setting
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetTraceReportSuppress(int e) { _traceReportSuppress = e; }
    }
}
