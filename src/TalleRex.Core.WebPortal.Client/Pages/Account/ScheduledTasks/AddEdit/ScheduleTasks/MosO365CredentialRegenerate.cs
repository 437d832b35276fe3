/*
 * Supplies the parameter editor for the credential-regenerate scheduled task: an optional
 * notify-email text box and two notify checkboxes, each bound two-way to a private field.
 * SetParameters fills those fields from stored parameters by key and asks for a re-render.
 * GetParameters packs the current field values back into parameter records under the same keys.
 * The three key constants link both directions, so a value saved under a key reloads into the same
 * field.
 */
#nullable enable

using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
///     MOS O365 Credential Regenerate schedule task: Notify email (optional); Notify on fail, Notify on success (checkboxes)
/// </summary>
public class MosO365CredentialRegenerate : ScheduleTaskBase
{
    /// <summary>
    /// Holds the email text box value; it stays null until SetParameters or user input assigns it.
    /// </summary>
    private string? _notifyEmail;
    private bool _notifyOnFail;
    private bool _notifyOnSuccess;

    /// <summary>
    /// Keys used by both SetParameters and GetParameters; renaming one stops values saved under the
    /// old key from loading back into the form.
    /// </summary>
    private const string NotifyEmail = "NOTIFY_EMAIL";
    private const string NotifyOnFail = "NOTIFY_ON_FAIL";
    private const string NotifyOnSuccess = "NOTIFY_ON_SUCCESS";

    /// <summary>
    ///     Task id
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_MOS_O365_CREDENTIAL_REGENERATE";

    /// <summary>
    ///     Task can initialize default parameters in UI for new schedule.
    /// </summary>
    public override bool AllowSetParrametersForNewSchedule => true;

    /// <summary>
    ///     Build the task parameter UI
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The integer arguments are render-tree sequence numbers that the renderer uses to diff
        // frames, so each must stay unique and keep its order within this method.
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", (object?)LocalizationHelper.Localize<MosO365CredentialRegenerate>(this, "NotifyEmail"));
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string?>>(3);
            __builder2.AddComponentParameter(4, "Value", (object?)_notifyEmail);
            // The callback assigns the typed text to _notifyEmail, and because it is created with
            // this component as receiver, the form re-renders after each change.
            __builder2.AddComponentParameter(5, "ValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyEmail = __value, _notifyEmail)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Markup whitespace only separates the email editor from the first checkbox group.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(7);
        __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<CheckBox>(9);
            __builder2.AddComponentParameter(10, "Label", (object?)LocalizationHelper.Localize<MosO365CredentialRegenerate>(this, "NotifyOnFail"));
            __builder2.AddComponentParameter(11, "Checked", (object?)_notifyOnFail);
            // Same two-way binding as the email box: toggling the checkbox writes _notifyOnFail
            // and re-renders the form.
            __builder2.AddComponentParameter(12, "CheckedChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyOnFail = __value, _notifyOnFail)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(13, "\r\n\r\n");
        __builder.OpenComponent<FormGroup>(14);
        __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<CheckBox>(16);
            __builder2.AddComponentParameter(17, "Label", (object?)LocalizationHelper.Localize<MosO365CredentialRegenerate>(this, "NotifyOnSuccess"));
            __builder2.AddComponentParameter(18, "Checked", (object?)_notifyOnSuccess);
            // Binds _notifyOnSuccess the same way as the fail checkbox.
            __builder2.AddComponentParameter(19, "CheckedChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyOnSuccess = __value, _notifyOnSuccess)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    ///     Set parameters from database
    /// </summary>
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The lookups below take only a key, so this base call must come first to give them the
        // parameter array.
        base.SetParameters(parameters);

        _notifyEmail = SetStringParameter(NotifyEmail);
        _notifyOnFail = SetBooleanParameter(NotifyOnFail);
        _notifyOnSuccess = SetBooleanParameter(NotifyOnSuccess);

        // The fields change outside a UI event here, so an explicit re-render is needed for the
        // inputs to show the loaded values.
        StateHasChanged();
    }

    /// <summary>
    ///     Get parameters from User Interface
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // GetParameter is called with a string here and with bools below, each paired with its
        // key.
        ScheduleTaskParameterInfoUi notifyEmail = GetParameter(_notifyEmail, NotifyEmail);
        ScheduleTaskParameterInfoUi notifyOnFail = GetParameter(_notifyOnFail, NotifyOnFail);
        ScheduleTaskParameterInfoUi notifyOnSuccess = GetParameter(_notifyOnSuccess, NotifyOnSuccess);

        // Always returns three records in the order email, fail, success, including the email
        // record when its value is null.
        return new[] { notifyEmail, notifyOnFail, notifyOnSuccess };
    }
}
