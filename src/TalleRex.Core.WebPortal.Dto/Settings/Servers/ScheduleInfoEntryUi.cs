/*
 * Describes a schedule by an enable flag, a string type id, a from-to time window, a start time,
 * an interval, week-day and month-day numbers and an optional start date.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ScheduleInfoEntryUi
{
    public bool Enabled { get; set; }

    public string ScheduleTypeId { get; set; }

    public DateTime FromTime { get; set; }

    public DateTime ToTime { get; set; }

    public DateTime StartTime { get; set; }

    public int Interval { get; set; }

    public int WeekDays { get; set; }

    public int MonthDay { get; set; }

    public int ScheduleId { get; set; }

    public DateTime? StartDate { get; set; }
}
