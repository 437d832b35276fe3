namespace TalleRex.Providers.Base.Common;

/// <summary>
/// Kind of an event log entry, also used to filter a log by kind.
/// </summary>
public enum SystemLogEntryType
{
    Warning,
    Error
}
