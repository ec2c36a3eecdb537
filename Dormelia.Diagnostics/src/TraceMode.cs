namespace Dormelia.Diagnostics {
    /// <summary>
    /// The trace On Off Mode
    /// </summary>
    public enum TraceMode {
        /// <summary>
        /// Off is zero, so an uninitialised TraceMode leaves tracing off.
        /// </summary>
        Off = 0,
        On = 1
    };
}
