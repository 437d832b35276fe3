/*
 * Edits two settings of an account-statement scheduled task: whether to notify an admin, and a
 * free-text list of admin e-mail addresses. SetParameters loads both values by key into private
 * fields and then asks the component to re-render. The render tree binds a checkbox and a text
 * input two-way to those same fields. GetParameters reads the fields back into a two-element array
 * under the same keys. Until SetParameters runs, the fields hold false and null.
 */
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Editor for e-mailed account statements: a send-to-admin flag and a free-text admin e-mail field.
/// </summary>
public class AccountStatement : ScheduleTaskBase
{
    /// <summary>
    /// Fixed identifier that this editor reports through the overridden TaskId property.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_ACCOUNT_STATEMENT";
    
    /// <summary>
    /// Key for the flag, used both when reading it in SetParameters and when writing it in
    /// GetParameters, so the two sides stay matched.
    /// </summary>
    private const string NotifyOnAdmin = "NOTIFY_ON_ADMIN";
    /// <summary>
    /// Defaults to false when neither a stored value nor a default is present.
    /// </summary>
    private bool _sendToAdmin;
    
    /// <summary>
    /// Key for the address text, likewise shared by SetParameters and GetParameters.
    /// </summary>
    private const string AdminEmailAddressesToNotify = "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY";
    /// <summary>
    /// Holds the text exactly as entered; no splitting or address checking is done here.
    /// </summary>
    private string? _adminEmails;
    
    /// <summary>
    /// Lays out a FormGroup holding the checkbox, then a labelled editor holding the text input.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(0);
        __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(2);
            // The label text is looked up under the key "SendToAdmin", scoped to this component
            // type.
            __builder2.AddComponentParameter(3, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AccountStatement>(this, "SendToAdmin")));
            __builder2.AddComponentParameter(4, "Checked", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_sendToAdmin));
            // The change callback writes the new checkbox state straight into _sendToAdmin, so the
            // next GetParameters call sees what the user last clicked.
            __builder2.AddComponentParameter(5, "CheckedChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<bool>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _sendToAdmin = __value, _sendToAdmin))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Literal line breaks placed between the two form groups.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(7);
        // The label is localized under the key "AdminEmails".
        __builder.AddComponentParameter(8, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AccountStatement>(this, "AdminEmails")));
        __builder.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
            __builder2.AddComponentParameter(11, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_adminEmails));
            // Each edit replaces _adminEmails with the input's new value, keeping the field in
            // step with the text box.
            __builder2.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _adminEmails = __value, _adminEmails))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The base handling runs before the two keys are read below.
        base.SetParameters(parameters);

        // The flag is read through the boolean helper, and the addresses through the string
        // helper.
        _sendToAdmin = SetBooleanParameter(NotifyOnAdmin);
        _adminEmails = SetStringParameter(AdminEmailAddressesToNotify);
        
        // Refreshes the form after values are set from outside the render cycle.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Each field is paired with its key, in the same shape SetParameters reads.
        var sendToAdminParam = GetParameter(_sendToAdmin, NotifyOnAdmin);
        // A null field is written as an empty string, which reads back as the parameter default.
        var adminEmailsParam = GetParameter(_adminEmails!, AdminEmailAddressesToNotify);
        
        // Exactly two entries are returned, flag first, whatever the input array held.
        return [sendToAdminParam, adminEmailsParam];
    }
}
