/*
 * Edits the single setting of a scheduled task that checks space add-on changes and sends a
 * notification: one email field, loaded from and saved under the EMAIL_ADDRESS_TO_NOTIFY key.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class CheckSpaceAddonsChangesAndNotify : ScheduleTaskBase
{
    public override string TaskId => id;
    private const string id = "SCHEDULE_TASK_CHECK_SPACE_ADDONS_CHANGES_AND_NOTIFY_TASK";

    /// <summary>
    /// The key is shared by loading and saving, which is how a stored email value comes back.
    /// </summary>
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private string? _email;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", this.Localize("Email"));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", _email);
            __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { _email = __value; }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Restores the email from the saved parameters after passing them to the base, then redraws so
    /// the input shows the loaded value.
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        _email = SetStringParameter(EmailAddressToNotify);
        StateHasChanged();
    }
    /// <summary>
    /// Returns a one-element array holding the current email under its key.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var email = GetParameter(_email, EmailAddressToNotify);
        return [email];
    }

}
