namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The run state of a schedule. Idle to Paused keep the numbers of the portal's ScheduleStatusUi.
/// </summary>
public enum ScheduleStatus
{
    Planned = 0,
    Idle = 1,
    Running = 2,
    Stopping = 4,
    Paused = Idle | Running | Stopping,
}
