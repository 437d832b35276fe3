namespace TalleRex.Base.Log
{
    /// <summary>
    /// Handler of <see cref="Log.LogTraceEvent"/>: receives each entry that passes the trace level.
    /// </summary>
    public delegate void LogTraceEvent(LogTraceEventArgs args);
}
