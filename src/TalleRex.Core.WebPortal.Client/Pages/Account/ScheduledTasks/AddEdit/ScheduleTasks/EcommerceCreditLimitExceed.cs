/*
 * Renders the editor for the e-commerce credit limit notification task: a check box for
 * NOTIFY_ON_ADMIN and a text input for ADMIN_EMAIL_ADDRESSES_TO_NOTIFY. SetParameters passes the
 * list to the base class and then pulls both values into private fields. The two inputs bind
 * two-way to those fields, and GetParameters packs the current values back into a two-element
 * array in the order flag, addresses.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class EcommerceCreditLimitExceed : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_ECOMMERCE_CREDIT_LIMIT_NOTIFICATION";

    private const string NotifyOnAdmin = "NOTIFY_ON_ADMIN";
    private const string AdminEmailAddressesToNotify = "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY";

    /// <summary>
    /// Edited copies of the two parameters; they keep their defaults, false and null, until
    /// SetParameters runs.
    /// </summary>
    private bool _notifyOnAdmin;
    private string _adminEmailAddressesToNotify;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FormGroup>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            // The check box and the address field are independent: the address input stays visible
            // and editable when the flag is off, and GetParameters returns both values in every
            // case.
            __builder2.OpenComponent<CheckBox>(2);
            __builder2.AddComponentParameter(3, "Label", LocalizationHelper.Localize<EcommerceCreditLimitExceed>(this, "NotifyOnAdmin"));
            __builder2.AddComponentParameter(4, "Checked", _notifyOnAdmin);
            __builder2.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _notifyOnAdmin = __value, _notifyOnAdmin)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(7);
        __builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<EcommerceCreditLimitExceed>(this, "AdminEmailAddressesToNotify"));
        __builder.AddAttribute(9, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<TextInput<string>>(10);
            __builder2.AddComponentParameter(11, "Value", _adminEmailAddressesToNotify);
            // The whole text is stored as one string; this form does no splitting or address
            // validation.
            __builder2.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _adminEmailAddressesToNotify = __value, _adminEmailAddressesToNotify)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Called before the helpers because they take only a key and read from these parameters.
        base.SetParameters(parameters);

        _notifyOnAdmin = SetBooleanParameter(NotifyOnAdmin);
        _adminEmailAddressesToNotify = SetStringParameter(AdminEmailAddressesToNotify);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var notifyOnAdmin = GetParameter(_notifyOnAdmin, NotifyOnAdmin);
        var adminEmailAddressesToNotify = GetParameter(_adminEmailAddressesToNotify, AdminEmailAddressesToNotify);

        return new [] { notifyOnAdmin, adminEmailAddressesToNotify };
    }
}
