/*
 * Schedule status with values 1, 2 and 4; Paused is their OR, 7, not a bit of its own.
 */
namespace TalleRex.Core.WebPortal.Dto.ScheduledTasks;
public enum ScheduleStatusUi
{
    Idle = 1,
    Running = 2,
    Stopping = 4,
    Paused = Idle | Running | Stopping,
}
