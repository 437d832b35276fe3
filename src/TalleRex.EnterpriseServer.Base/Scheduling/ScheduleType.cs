namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// How often a schedule runs. The first members keep the numbers of the portal's ScheduleTypeUi.
/// </summary>
public enum ScheduleType
{
    OneTime = 1,
    Interval = 2,
    Daily = 4,
    Weekly = 8,
    Monthly = 16,
    NotDefined = 32,
    Once = 64,
    Hourly = 128,
    Manual = 256,
}
