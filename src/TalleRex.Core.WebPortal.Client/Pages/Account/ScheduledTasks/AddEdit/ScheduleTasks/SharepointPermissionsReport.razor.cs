/*
 * Renders the form for the report task identified by TaskId as a single ScheduleReportFields
 * component. That component binds two ways to the Email and NotificationGroupIds properties, which
 * come from ScheduleReportBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class SharepointPermissionsReport : ScheduleReportBase
{
    public override string TaskId => "SCHEDULE_TASK_SHARE_POINT_ONLINE_PERM_REPORT";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each callback writes the new value back to the inherited property; creating it with this
        // as receiver re-renders this component afterwards.
        builder.OpenComponent<ScheduleReportFields>(0);
        builder.AddComponentParameter(1, "Email", Email);
        builder.AddComponentParameter(2, "EmailChanged",
            EventCallback.Factory.Create<string>(this, value => { Email = value; }));
        builder.AddComponentParameter(3, "NotificationGroupIds", NotificationGroupIds);
        builder.AddComponentParameter(4, "NotificationGroupIdsChanged",
            EventCallback.Factory.Create<int[]>(this, value => { NotificationGroupIds = value; }));
        builder.CloseComponent();
    }
}
