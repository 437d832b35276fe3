/*
 * Represents one system log row: entry type, creation time, source, category, user and machine
 * names, a nullable event id, and the message.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class SystemLogEntryUi
{
    public SystemLogEntryTypeUi EntryType { get; set; }

    public DateTime Created { get; set; }

    public string Source { get; set; }

    public string Category { get; set; }

    public string UserName { get; set; }

    public string MachineName { get; set; }

    public long? EventId { get; set; }

    public string Message { get; set; } 
}
