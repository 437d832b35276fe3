/*
 * Renders the editor for a scheduled task with a notification email text box and two localized
 * checkboxes for notifying on failure and on success, each bound two-way to a private field.
 * SetParameters passes the stored parameters to the base class, copies the three values into the
 * fields by key and re-renders. GetParameters reads the fields back out under the same keys in a
 * fixed order. Nothing here validates the email text or requires either checkbox to be set.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ImportNewCommerceOffers : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_IMPORT_NEW_COMMERCE_OFFERS";

    /// <summary>
    /// Parameter keys shared by loading and saving; changing one changes the stored key in both
    /// directions.
    /// </summary>
    private const string NotifyEmail = "NOTIFY_EMAIL";
    private const string NotifyOnFail = "NOTIFY_ON_FAIL";
    private const string NotifyOnSuccess = "NOTIFY_ON_SUCCESS";

    private string? _notifyEmail;
    private bool _notifyOnFail;
    private bool _notifyOnSuccess;

    /// <summary>
    /// Sequence numbers let Blazor match frames between renders, so each must stay unique and
    /// unchanged at its call site.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<EditorWithLabel>(0);
        b.AddComponentParameter(1, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<ImportNewCommerceOffers>(this, "NotifyEmail"));
        b.AddComponentParameter(2, nameof(EditorWithLabel.ChildContent), (RenderFragment)(b5 =>
        {
            b5.OpenComponent<TextInput<string>>(3);
            b5.AddComponentParameter(4, "Value", _notifyEmail);
            // Edits are written straight into _notifyEmail. The callback's receiver is this
            // component, so it re-renders after each change.
            b5.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => _notifyEmail = __value));
            b5.CloseComponent();
        }));
        b.CloseComponent();
        
        b.AddMarkupContent(6, "\r\n\r\n");
        b.OpenComponent<FormGroup>(7);
        b.AddComponentParameter(8, nameof(FormGroup.ChildContent), (RenderFragment)(b2 =>
        {
            b2.OpenComponent<CheckBox>(9);
            b2.AddComponentParameter(10, nameof(CheckBox.Label), LocalizationHelper.Localize<ImportNewCommerceOffers>(this, "NotifyOnFail"));
            b2.AddComponentParameter(11, nameof(CheckBox.Checked), _notifyOnFail);
            b2.AddComponentParameter(12, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, __value => _notifyOnFail = __value));
            b2.CloseComponent();
        }));
        b.CloseComponent();
        
        b.AddMarkupContent(13, "\r\n\r\n");
        b.OpenComponent<FormGroup>(14);
        b.AddComponentParameter(15, nameof(FormGroup.ChildContent), (RenderFragment)(b3 =>
        {
            b3.OpenComponent<CheckBox>(16);
            b3.AddComponentParameter(17, nameof(CheckBox.Label), LocalizationHelper.Localize<ImportNewCommerceOffers>(this, "NotifyOnSuccess"));
            b3.AddComponentParameter(18, nameof(CheckBox.Checked), _notifyOnSuccess);
            b3.AddComponentParameter(19, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, __value => _notifyOnSuccess = __value));
            b3.CloseComponent();
        }));
        b.CloseComponent();
    }
        
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Must run before the lookups below so that they follow this parameter array.
        base.SetParameters(parameters);
        _notifyEmail = SetStringParameter(NotifyEmail);
        _notifyOnFail = SetBooleanParameter(NotifyOnFail);
        _notifyOnSuccess = SetBooleanParameter(NotifyOnSuccess);
        // Needed because the fields are plain members, not component parameters, and would not
        // otherwise appear in the controls.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var notifyEmailParameter = GetParameter(_notifyEmail, NotifyEmail);
        var notifyOnFailParameter = GetParameter(_notifyOnFail, NotifyOnFail);
        var notifyOnSuccessParameter = GetParameter(_notifyOnSuccess, NotifyOnSuccess);
        
        // All three values are returned every time, including a null email and false flags.
        return [notifyEmailParameter, notifyOnFailParameter, notifyOnSuccessParameter];
    }
}
