namespace TalleRex.Core.WebPortal.Dto.Common;

/// <summary>
/// Written from its caller (the client's ScheduleInterval): the units an interval held in seconds is
/// shown in, smallest to largest.
/// </summary>
public enum IntervalUnits
{
    Seconds,
    Minutes,
    Hours,
    Days
}
