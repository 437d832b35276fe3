namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// No explicit numbers: OneHour is 0 and LastWeek is 4, in declaration order.
/// </summary>
public enum TelemetryPeriod
{
    OneHour,
    SixHours,
    TwentyForHours,
    TwoDays,
    LastWeek
}
