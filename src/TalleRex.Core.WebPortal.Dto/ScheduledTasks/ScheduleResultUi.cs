/*
 * Schedule run result: Success (0), Warning (1) or Error (2).
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;

public enum ScheduleResultUi
{
    Success = 0,
    Warning = 1,
    Error = 2
}
