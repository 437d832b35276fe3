/*
 * Adds a log name and an entry type to the paged table search filter.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class EventViewerTablePagedFilter : TableSearchPagedFilter
{
    public string LogName { get; set; }

    public SystemLogEntryTypeUi LogTypeUi { get; set; } 
}
