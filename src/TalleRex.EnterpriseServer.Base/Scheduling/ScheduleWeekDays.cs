namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The week days a weekly schedule runs on (flags).
/// </summary>
public enum ScheduleWeekDays
{
    None = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 4,
    Thursday = 8,
    Friday = 16,
    Saturday = 32,
    Sunday = 64,
    SUN = Sunday,
}
