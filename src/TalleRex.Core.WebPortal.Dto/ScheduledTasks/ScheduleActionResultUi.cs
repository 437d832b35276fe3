/*
 * Outcome of a schedule action: Success is 0, the failures are negative, and Unknown is -100.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;
public enum ScheduleActionResultUi
{
    Success = 0,
    ScheduleNotFound = -1,
    AlreadyRunning = -2,
    NothingToStop = -3,
    Unknown = -100
}
