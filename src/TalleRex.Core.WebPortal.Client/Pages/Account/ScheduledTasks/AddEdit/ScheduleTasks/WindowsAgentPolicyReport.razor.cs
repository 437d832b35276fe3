/*
 * Renders the Windows agent policy report settings by delegating to the shared
 * ScheduleReportFields component, which is two-way bound to the inherited Email and
 * NotificationGroupIds properties. No parameter loading or saving is overridden here, so that
 * behaviour comes from ScheduleReportBase.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class WindowsAgentPolicyReport : ScheduleReportBase
{
    public override string TaskId => "SCHEDULE_TASK_WINDOWS_AGENT_POLICY_REPORT";

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ScheduleReportFields>(0);
        __builder.AddComponentParameter(1, "Email", (object?) Email);
        // Each Changed callback assigns the edited value back to the inherited property, so the
        // base class holds whatever the user entered.
        __builder.AddComponentParameter(2, "EmailChanged", (object?) EventCallback.Factory.Create<string?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Email = __value, Email)));
        __builder.AddComponentParameter(3, "NotificationGroupIds", (object?) NotificationGroupIds);
        __builder.AddComponentParameter(4, "NotificationGroupIdsChanged", (object?) EventCallback.Factory.Create<int[]?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => NotificationGroupIds = __value, NotificationGroupIds)));
        __builder.CloseComponent();
    }
}
