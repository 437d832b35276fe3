/*
 * Adds a package id, a recursion flag and the visible column names to the shared paged table
 * search filter.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;

public class ScheduledTaskTablePagedFilter : TableSearchPagedFilter
{
    public int PackageId { get; set; }

    public bool Recursively { get; set; }
    public string[] VisibleColumns { get; set; }
}
