/*
 * Writes error, warning and information messages to the Windows event log named "TalleRex", using
 * that name as the source too; each public method forwards to one private writer that sets the
 * entry type.
 */
using System;
using System.Diagnostics;

namespace TalleRex.Base.Utilities
{
    public static class EventLoggerHelperGeneral
    {
        private const string EventLogName = "TalleRex";

        public static void WriteError(Exception exception, string additionalMessage = null)
        {
            // Only the first inner exception is included; when it is null the ?. operators leave
            // those sections empty.
            WriteError($"Message:'{exception.Message}'. Stack Trace:'{exception.StackTrace}'. " +
                $"Inner Message:'{exception.InnerException?.Message}'. Inner Stack Trace:'{exception.InnerException?.StackTrace}.'" +
                $"Additional Message:'{additionalMessage ?? string.Empty}'");
        }

        public static void WriteError(string message)
        {
            AddEventLog(message, EventLogEntryType.Error);
        }

        public static void WriteWarning(string message)
        {
            AddEventLog(message, EventLogEntryType.Warning);
        }

        public static void WriteInfo(string message)
        {
            AddEventLog(message, EventLogEntryType.Information);
        }

        private static void AddEventLog(string message, EventLogEntryType entryType = EventLogEntryType.Information)
        {
            // A new EventLog is opened and disposed for every entry, so no handle is held between
            // calls.
            using (EventLog eventLog = new(EventLogName))
            {
                eventLog.Source = EventLogName;
                eventLog.WriteEntry(message, entryType);
            }
        }
    }
}
