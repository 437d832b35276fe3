namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The codes that StartSchedule and StopSchedule return; they keep the numbers of the portal's ScheduleActionResultUi.
/// </summary>
public enum ScheduleActionResult
{
    Success = 0,
    ScheduleNotFound = -1,
    AlreadyRunning = -2,
    NothingToStop = -3,
    Unknown = -100
}
