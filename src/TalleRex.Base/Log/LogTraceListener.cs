using System.Diagnostics;

namespace TalleRex.Base.Log
{
    /// <summary>
    ///     Class LogTraceListener.
    /// </summary>
    public class LogTraceListener : TraceListener
    {
        /// <summary>
        ///     The listener
        /// </summary>
        public TraceListener Listener = new DebuggerTraceListener();

        /// <summary>
        ///     Initializes a new instance of the <see cref="LogTraceListener" /> class.
        /// </summary>
        /// <param name="eventLog">The event log.</param>
        public LogTraceListener(EventLog eventLog) : base(eventLog != null ? eventLog.Source : string.Empty)
        {
            // The base listener is named after the event log's source, or left empty when no event
            // log is given. Output goes to whatever listener the OS runtime returns, which
            // replaces the default debugger listener.
            Listener = GetListener(eventLog);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LogTraceListener" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public LogTraceListener(string source)
        {
            // With no event log, the OS runtime chooses the target from the source name alone. The
            // base listener name keeps its default.
            Listener = GetListener(null, source);
        }

        /// <summary>
        ///     Gets the listener.
        /// </summary>
        /// <param name="eventLog">The event log.</param>
        /// <param name="source">The source.</param>
        public TraceListener GetListener(EventLog eventLog, string source = null)
        {
            // The OS runtime picks the platform-specific listener. If it returns null, every
            // forwarding method below does nothing instead of throwing.
            return OS.Runtime.OS.LogTraceListener(eventLog, source);
        }

        /// <summary>
        ///     Whens overridden in a derived class, writes trace information, a data object,
        ///     and event information to the listener specific output. The output is indented using
        ///     the current System.Diagnostics.TraceListener.IndentSize.
        /// </summary>
        /// <param name="eventCache">
        ///     A System.Diagnostics.TraceEventCache object that contains the current process
        ///     ID, thread ID, and stack trace information.
        /// </param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="severity">
        ///     One of the System.Diagnostics.TraceEventType values specifying the event
        ///     type of the trace data.
        /// </param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="data">The trace data to emit.</param>
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType severity, int id,
            params object[] data)
        {
            // Forwards the call unchanged. The null check keeps tracing from throwing when no
            // inner listener was obtained.
            Listener?.TraceData(eventCache, source, severity, id, data);
        }

        /// <summary>
        ///     Whens overridden in a derived class, writes trace information, a data object,
        ///     and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">
        ///     A System.Diagnostics.TraceEventCache object that contains the current process
        ///     ID, thread ID, and stack trace information.
        /// </param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="severity">
        ///     One of the System.Diagnostics.TraceEventType values specifying the event
        ///     type of the trace data.
        /// </param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="data">The trace data to emit.</param>
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType severity, int id,
            object data)
        {
            Listener?.TraceData(eventCache, source, severity, id, data);
        }

        /// <summary>
        ///     Writes trace information, a message, and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">
        ///     A System.Diagnostics.TraceEventCache object that contains the current process
        ///     ID, thread ID, and stack trace information.
        /// </param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="severity">
        ///     One of the System.Diagnostics.TraceEventType enumeration values that
        ///     specifies the event type of the trace data.
        /// </param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="message">The trace message to write.</param>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType severity, int id,
            string message)
        {
            // The message goes to the inner listener as trace data rather than as an event, so it
            // arrives through the inner listener's TraceData path.
            Listener?.TraceData(eventCache, source, severity, id, message);
        }

        /// <summary>
        ///     Writes trace information, a formatted array of objects, and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">
        ///     A System.Diagnostics.TraceEventCache object that contains the current process
        ///     ID, thread ID, and stack trace information.
        /// </param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="severity">
        ///     One of the System.Diagnostics.TraceEventType enumeration values that
        ///     specifies the event type of the trace data.
        /// </param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array.</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType severity, int id,
            string format, params object[] args)
        {
            Listener?.TraceData(eventCache, source, severity, id, args != null ? string.Format(format, args) : format);
        }

        /// <summary>
        ///     When overridden in a derived class, writes the specified message to the listener you create in the derived class.
        /// </summary>
        /// <param name="message">A message to write.</param>
        public override void Write(string message)
        {
            Listener?.Write(message);
        }

        /// <summary>
        ///     When overridden in a derived class, writes the specified message to the listener you create in the derived class,
        ///     followed by a line terminator.
        /// </summary>
        /// <param name="message">A message to write.</param>
        public override void WriteLine(string message)
        {
            Listener?.WriteLine(message);
        }

        /// <summary>
        ///     Writes a category name and a message to the listener you create when you implement the
        ///     System.Diagnostics.TraceListener class, followed by a line terminator.
        /// </summary>
        /// <param name="message">A message to write.</param>
        /// <param name="category">A category name used to organize the output.</param>
        public override void WriteLine(string message, string category)
        {
            Listener?.WriteLine(message, category);
        }

        /// <summary>
        ///     When overridden in a derived class, closes the output stream so it no longer receives tracing
        ///     or debugging output.
        /// </summary>
        public override void Close()
        {
            // Closing this wrapper also closes the inner listener. The wrapper owns that listener,
            // so nothing else should close it.
            Listener?.Close();
        }

        /// <summary>
        ///     Releases the unmanaged resources used by the System.Diagnostics.TraceListener
        ///     and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        ///     true to release both managed and unmanaged resources; false to release only
        ///     unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The inner listener is a managed object, so it is closed only on an explicit Dispose
            // and never from a finalizer.
            if (disposing)
            {
                Close();
            }
        }
    }
}
