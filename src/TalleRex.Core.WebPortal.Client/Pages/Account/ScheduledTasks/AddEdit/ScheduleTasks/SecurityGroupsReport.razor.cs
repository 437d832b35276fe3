/*
 * Configures the security groups report task by rendering ScheduleReportFields and storing its
 * edits in the Email and NotificationGroupIds members inherited from ScheduleReportBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class SecurityGroupsReport : ScheduleReportBase
{
    public override string TaskId => "SCHEDULE_TASK_SECURITY_GROUPS_REPORT";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ScheduleReportFields>(0);
        builder.AddComponentParameter(1, "Email", Email);
        builder.AddComponentParameter(2, "EmailChanged",
            EventCallback.Factory.Create<string>(this, value => Email = value));
        builder.AddComponentParameter(3, "NotificationGroupIds", NotificationGroupIds);
        builder.AddComponentParameter(4, "NotificationGroupIdsChanged",
            EventCallback.Factory.Create<int[]>(this, value => NotificationGroupIds = value));
        builder.CloseComponent();
    }
}
