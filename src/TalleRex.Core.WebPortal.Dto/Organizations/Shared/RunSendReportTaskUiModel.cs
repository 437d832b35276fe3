using System;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Shared;

/// <summary>
/// The "send report" panel of an organisation: the recipients for sending now, and the optional
/// schedule (with its own recipients and notification groups) that sends the report again.
/// ScheduleId is "0" until the schedule is saved.
/// </summary>
public class RunSendReportTaskUiModel
{
    public int OrgItemId { get; set; }
    public string OrganizationId { get; set; }
    public int OrganizationPackageId { get; set; }

    public string Mail { get; set; }
    public string MailForSchedule { get; set; }
    public int[] NotificationGroupIds { get; set; } = [];

    public bool EnableSchedule { get; set; }
    public string ScheduleId { get; set; } = "0";
    public ScheduleTypeUi? Schedule { get; set; }
    public DateTimeOffset StartTime { get; set; }
    public ScheduleWeekDaysUi WeekDays { get; set; }
    public int MonthDay { get; set; }
    public int MaxExecutionTimeInSeconds { get; set; }

    public bool PanelScheduleVisible { get; set; }
    public bool WeeklyVisible { get; set; }
    public bool MonthlyVisible { get; set; }

    public string Message { get; set; }
    public string ErrorMessage { get; set; }
}
