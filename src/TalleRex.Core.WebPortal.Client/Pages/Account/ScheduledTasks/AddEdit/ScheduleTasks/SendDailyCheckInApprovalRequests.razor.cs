/*
 * Configures a scheduled task that takes no parameters and shows only an informational alert with
 * a localized description.
 */
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class SendDailyCheckInApprovalRequests : ScheduleTaskBase
{
    public override string TaskId => "SCHEDULE_TASK_SEND_DAILY_CHECK_IN_APPROVAL_REQUESTS";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "alert alert-info");
        // The icon is inserted as raw markup without encoding, while the localized description is
        // added with AddContent and so is rendered as encoded text.
        builder.AddMarkupContent(2, "<i class=\"fas fa-info-circle\"></i>\r\n    ");
        builder.AddContent(3, LocalizationHelper.Localize(this, "TaskDescription"));
        builder.CloseElement();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Nothing is stored, so the task always saves with an empty parameter array, and Validate
        // always passes.
        return Array.Empty<ScheduleTaskParameterInfoUi>();
    }

    public override bool Validate() => true;
}
