/*
 * Central static logger. Each write method checks a shared TraceSwitch level and builds a
 * timestamped, tagged message. It then raises LogTraceEvent with both the raw and formatted text,
 * and forwards the formatted text to System.Diagnostics.Trace. The level can be set directly or
 * mapped from a Microsoft.Extensions.Logging level. The write methods swallow their own
 * exceptions, and WriteMethod chains error, start and end logging for method tracing.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace TalleRex.Base.Log
{
    public static class Log
    {
        /// <summary>
        /// This single switch gates every write method; SetTraceLevel and SetLogLevel change it at
        /// runtime for the whole process.
        /// </summary>
        private static readonly TraceSwitch LogSeverity = new TraceSwitch("Log", "General trace switch");

        /// <summary>
        /// Subscribers see only messages that pass the severity check, and they are invoked before
        /// the Trace listeners receive the text.
        /// </summary>
        public static event LogTraceEvent LogTraceEvent;

        public static void SetTraceLevel(TraceLevel level)
        {
            LogSeverity.Level = level;
        }

        public static void SetLogLevel(LogLevel level)
        {
            // TraceLevel has fewer levels, so Critical folds into Error and Trace into Verbose;
            // LogLevel.None or any other value turns logging off.
            LogSeverity.Level = level switch
            {
                LogLevel.Debug => TraceLevel.Verbose,
                LogLevel.Information => TraceLevel.Info,
                LogLevel.Warning => TraceLevel.Warning,
                LogLevel.Error => TraceLevel.Error,
                LogLevel.Critical => TraceLevel.Error,
                LogLevel.Trace => TraceLevel.Verbose,
                _ => TraceLevel.Off,
            };
        }

        public static void WriteError(string message, Exception ex)
        {
            try
            {
                if (!LogSeverity.TraceError)
                {
                    return;
                }

                // Every exception field is read null-conditionally, so a null ex still logs the
                // message followed by empty lines; the inner exception's message and stack appear
                // before the outer ones.
                string message1 =
                    $"[{DateTime.Now.ToString("G")}] ERROR: {message}\n{ex?.GetType()}\n{ex?.InnerException?.Message}\n{ex?.Message}\n{ex?.InnerException?.StackTrace}\n{ex?.StackTrace}";

                LogTraceEvent?.Invoke(new LogTraceEventArgs(message, ex, TraceLevel.Error, message1));
                Trace.TraceError(message1);
            }
            catch
            {
                // Ignored
            }
        }

        /// <summary>
        /// A null exception logs nothing; otherwise the exception's own message becomes the log
        /// text.
        /// </summary>
        public static void WriteError(Exception ex)
        {
            try
            {
                if (ex != null)
                {
                    Log.WriteError(ex.Message, ex);
                }
            }
            catch
            {
            }
        }

        public static void WriteInfo(string message, params object[] args)
        {
            try
            {
                if (!LogSeverity.TraceInfo)
                {
                    return;
                }

                // The raw message and the formatted message are both passed to the event, so
                // subscribers can use either.
                string message1 = FormatIncomingMessage(message, "INFO", args);

                LogTraceEvent?.Invoke(new LogTraceEventArgs(message, TraceLevel.Info, message1));
                Trace.TraceInformation(message1);
            }
            catch
            {
                // Ignored
            }
        }

        public static void WriteWarning(string message, params object[] args)
        {
            try
            {
                if (!LogSeverity.TraceWarning)
                {
                    return;
                }

                string message1 = FormatIncomingMessage(message, "WARNING", args);

                LogTraceEvent?.Invoke(new LogTraceEventArgs(message, TraceLevel.Warning, message1));
                Trace.TraceWarning(message1);
            }
            catch
            {
                // Ignored
            }
        }

        public static void WriteWarning(string message, Exception ex)
        {
            try
            {
                if (!LogSeverity.TraceWarning)
                {
                    return;
                }

                // Exception details are embedded in the text with no args, so braces inside
                // exception messages are not treated as format items. A null ex throws here; the
                // catch swallows it and nothing is logged.
                string message1 = FormatIncomingMessage(
                    $"{message}. Error: {ex.InnerException?.Message}. {ex.Message}. Stack: {ex.InnerException?.StackTrace}. {ex.StackTrace}",
                    "WARNING");

                LogTraceEvent?.Invoke(new LogTraceEventArgs(message, ex, TraceLevel.Warning, message1));
                Trace.TraceWarning(message1);
            }
            catch
            {
                // Ignored
            }
        }

        /// <summary>
        /// Logged at Info severity with a START tag; WriteEnd mirrors this with an END tag.
        /// </summary>
        public static void WriteStart(string message, params object[] args)
        {
            try
            {
                if (!LogSeverity.TraceInfo)
                {
                    return;
                }

                string message1 = FormatIncomingMessage(message, "START", args);

                LogTraceEvent?.Invoke(new LogTraceEventArgs(message, TraceLevel.Info, message1));
                Trace.TraceInformation(message1);
            }
            catch
            {
                // Ignored
            }
        }

        public static void WriteEnd(string message, params object[] args)
        {
            try
            {
                if (!LogSeverity.TraceInfo)
                {
                    return;
                }

                string message1 = FormatIncomingMessage(message, "END", args);

                LogTraceEvent?.Invoke(new LogTraceEventArgs(message, TraceLevel.Info, message1));
                Trace.TraceInformation(message1);
            }
            catch
            {
                // Ignored
            }
        }

        private static string FormatIncomingMessage(string message, string tag, params object[] args)
        {
            // Formatting runs only when args are given, so text with literal braces and no args is
            // kept as is. Example: WriteInfo("Loaded {0} items", 5) gives "[time] INFO: Loaded 5
            // items". A mismatched placeholder throws FormatException, which the callers swallow,
            // dropping the entry.
            if (args.Length != 0)
            {
                message = string.Format(message, args);
            }

            return $"[{DateTime.Now.ToString("G")}] {tag}: " + message;
        }

        /// <summary>
        /// Example: WriteMethod("Save", "Sql", null, true) logs "START: Save Sql". A non-null
        /// exception is logged as an error first, and the start or end line still follows.
        /// </summary>
        public static void WriteMethod(string method, string provider, Exception exception, bool start)
        {
            if (exception != null)
            {
                Log.WriteError(exception);
            }

            if (provider != null)
            {
                method = method + " " + provider;
            }

            if (start)
            {
                Log.WriteStart(method);
            }
            else
            {
                Log.WriteEnd(method);
            }
        }
    }
}
