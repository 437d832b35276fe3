namespace TalleRex.Providers.Base.Common;

/// <summary>
/// One page of event log entries with the number of entries in the whole log.
/// </summary>
public class SystemLogEntriesPaged
{
    public int Count { get; set; }
    public SystemLogEntry[] Entries { get; set; }
}
