/*
 * Edits one whole-number setting, the number of days, for a certificate expiry notification task.
 * SetParameters passes the saved array to the base class, reads DAYS_BEFORE into _daysBefore and
 * re-renders. The NumberInput writes edits back into that field, and GetParameters returns a
 * one-item array under the same key.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ExpiringCertificatesNotification : ScheduleTaskBase
{
    private const string DaysBefore = "DAYS_BEFORE";

    /// <summary>
    /// Stays 0 until SetParameters assigns it.
    /// </summary>
    private int _daysBefore;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<ExpiringCertificatesNotification>(this, "DaysBefore"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<NumberInput<int>>(3);
            childBuilder.AddComponentParameter(4, "Value", _daysBefore);
            childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _daysBefore = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override string TaskId { get; } = "SCHEDULE_TASK_EXPIRING_CERTIFICATES_NOTIFICATION";

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        // Read only after base.SetParameters has received the array, since this call takes just
        // the key.
        _daysBefore = SetIntegerParameter(DaysBefore);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var daysBefore = GetParameter(_daysBefore, DaysBefore);

        return [daysBefore];
    }
}
