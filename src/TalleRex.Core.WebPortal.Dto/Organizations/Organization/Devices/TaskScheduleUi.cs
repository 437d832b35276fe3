using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// When a task runs: an auto-run switch, schedule type, weekday, day of month and an optional start
/// time.
/// </summary>
public class TaskScheduleUi
{
	public bool AutoRun { get; set; }

	public TaskScheduleTypeUi ScheduleType { get; set; }

	public DayOfWeek DayOfWeek { get; set; }

	public int DayOfMonth { get; set; }

	public DateTime? StartTime { get; set; }
}
