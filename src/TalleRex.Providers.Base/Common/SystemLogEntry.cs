namespace TalleRex.Providers.Base.Common;

/// <summary>
/// One entry of a server's event log.
/// </summary>
public class SystemLogEntry
{
    public SystemLogEntryType EntryType { get; set; }
    public DateTime Created { get; set; }
    public string Source { get; set; }
    public string Category { get; set; }
    public string UserName { get; set; }
    public string MachineName { get; set; }
    public long? EventId { get; set; }
    public string Message { get; set; }
}
