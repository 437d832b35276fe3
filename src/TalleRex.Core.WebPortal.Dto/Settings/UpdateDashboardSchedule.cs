/*
 * Schedule settings for an update: the schedule type, the day within the week or month, the start
 * time, the notification emails, the target server ids and the options applied after the run.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Dto.Settings;

public class UpdateDashboardSchedule
{
    public int ScheduleId { get; set; }
    public bool RemoveScheduleAfterExecution { get; set; }
    public bool AutoDisableMaintenanceMode { get; set; }
    public int WeekMonthDay { get; set; }
    public ScheduleTypeUi ScheduleTypeId { get; set; }
    public DateTime StartTime { get; set; }
    /// <summary>
    /// Emails is one string that defaults to empty, and Servers is an int array that starts empty.
    /// </summary>
    public string Emails { get; set; } = string.Empty;
    public int[] Servers { get; set; } = Array.Empty<int>();
}
