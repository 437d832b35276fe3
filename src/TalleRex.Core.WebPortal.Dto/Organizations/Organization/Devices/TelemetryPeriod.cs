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
    LastWeek,
    // Names the server (Every*) and the client pages (Last*) use for the same periods.
    EveryHour = OneHour,
    LastHour = OneHour,
    Last1Hour = OneHour,
    Every6Hours = SixHours,
    Last6Hours = SixHours,
    Every24Hours = TwentyForHours,
    LastDay = TwentyForHours,
    Day = TwentyForHours,
    Every2Day = TwoDays,
    Last2Days = TwoDays,
    Every7Days = LastWeek,
    Last7Days = LastWeek,
    Weekly = LastWeek,
    // Longer periods the telemetry dropdown offers.
    LastMonth = 5,
    LastYear
}
