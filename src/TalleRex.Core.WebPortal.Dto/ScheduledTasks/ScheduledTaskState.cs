/*
 * Task state filter: All (-1), enabled states 0 and 1, then Success to Error at 2 to 4, two above
 * ScheduledTaskResultState.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;


public enum ScheduledTaskState
{
    All = -1,
    Disabled = 0,
    Enabled = 1,
    Success = 2,
    Warning = 3,
    Error = 4,
}
