/*
 * Result filter using ScheduleResultUi's numbers 0 to 2, plus All at -1.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;

public enum ScheduledTaskResultState
{
    All = -1,
    Success = 0,
    Warning = 1,
    Error = 2
}
