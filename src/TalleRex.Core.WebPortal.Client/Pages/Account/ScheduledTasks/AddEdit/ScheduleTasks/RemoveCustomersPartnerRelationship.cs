/*
 * Edits the notification settings for the partner-relationship removal task: one mail address and
 * two checkboxes choosing whether to notify on failure and on success. SetParameters fills three
 * fields from stored entries, BuildRenderTree binds one text input and two checkboxes to those
 * fields, and GetParameters packs the fields back under the same three keys. The string and the
 * two bools are the only state. SetParameters must run before the form shows anything other than
 * the field defaults.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class RemoveCustomersPartnerRelationship : ScheduleTaskBase
{
    /// <summary>
    /// Entry keys for the three settings; each constant is used both when loading and when saving,
    /// so the stored key stays the same in both directions.
    /// </summary>
    private const string                                                                              NotifyEmail = "NOTIFY_EMAIL";
    private const string                                                                              NotifyOnFail = "NOTIFY_ON_FAIL";
    private const string                                                                              NotifyOnSuccess = "NOTIFY_ON_SUCCESS";

    public override string TaskId => "SCHEDULE_TASK_REMOVE_CUSTOMERS_PARTNER_RELATIONSHIP";

    /// <summary>
    /// The address is a string that is null until loaded; the two flags are bools that are false
    /// until loaded, so unchecked is the starting state of both boxes.
    /// </summary>
    private string                                                                                    _notifyEmail;
    private bool                                                                                      _notifyOnFail;
    private bool                                                                                      _notifyOnSuccess;

    /// <summary>
    /// Sequence numbers 0 to 19 identify frames for Blazor's render diff and must stay unique and
    /// increasing within this method. Adding a control means renumbering the frames after it.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        // Label text comes from LocalizationHelper keyed by NotifyEmail, with this component's
        // type as the type argument. The raw string literal drops the indentation set by its
        // closing quotes, so the key is only that word.
        __builder.AddComponentParameter(1, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.RemoveCustomersPartnerRelationship>(this, """
                                                                                                                                                                                                                                                              NotifyEmail
                                                                                                                                                                                                                                                              """)));
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RemoveCustomersPartnerRelationship.razor"
            _notifyEmail

#line default
#line hidden
#nullable disable
            );
            // When the text input reports a change, the lambda writes it to _notifyEmail. The
            // callback's receiver is this component, so Blazor re-renders the component after the
            // write.
            __builder2.AddComponentParameter(5, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyEmail = __value, 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RemoveCustomersPartnerRelationship.razor"
            _notifyEmail

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Line-break markup separating the address editor from the first checkbox group.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        // The checkboxes sit in a plain FormGroup rather than an EditorWithLabel, because CheckBox
        // takes its own Label parameter.
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(7);
        __builder.AddAttribute(8, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(9);
            __builder2.AddComponentParameter(10, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.RemoveCustomersPartnerRelationship>(this, """
                                                                                                                                                                                                                                                              NotifyOnFail
                                                                                                                                                                                                                                                              """)));
            // TypeCheck<bool> makes the build fail if the bound field stops being a bool, so
            // Checked always receives the type the checkbox expects.
            __builder2.AddComponentParameter(11, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
#nullable restore
#line (15,35)-(18,4) 17 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RemoveCustomersPartnerRelationship.razor"
            _notifyOnFail

#line default
#line hidden
#nullable disable
            ));
            // Two-way binding for the failure flag: toggling the box invokes the callback, which
            // stores the new state in _notifyOnFail. The callback is wrapped in TypeCheck so its
            // type must be EventCallback<bool>.
            __builder2.AddComponentParameter(12, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyOnFail = __value, 
#nullable restore
#line (15,35)-(18,4) 17 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RemoveCustomersPartnerRelationship.razor"
            _notifyOnFail

#line default
#line hidden
#nullable disable
            ))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Line-break markup separating the two checkbox groups.
        __builder.AddMarkupContent(13, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(14);
        __builder.AddAttribute(15, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(16);
            __builder2.AddComponentParameter(17, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.RemoveCustomersPartnerRelationship>(this, """
                                                                                                                                                                                                                                                              NotifyOnSuccess
                                                                                                                                                                                                                                                              """)));
            // Same pattern as the failure checkbox, bound to _notifyOnSuccess with its own
            // sequence numbers 17 to 19.
            __builder2.AddComponentParameter(18, "Checked", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(
#nullable restore
#line (22,35)-(25,4) 17 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RemoveCustomersPartnerRelationship.razor"
            _notifyOnSuccess

#line default
#line hidden
#nullable disable
            ));
            // Toggling the success box stores the new state in _notifyOnSuccess and re-renders
            // this component through the receiver passed to the factory.
            __builder2.AddComponentParameter(19, "CheckedChanged", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Boolean>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notifyOnSuccess = __value, 
#nullable restore
#line (22,35)-(25,4) 17 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RemoveCustomersPartnerRelationship.razor"
            _notifyOnSuccess

#line default
#line hidden
#nullable disable
            ))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The base call comes first because the three lookups below are given only keys and never the
    /// array. The flags go through SetBooleanParameter and the address through SetStringParameter,
    /// matching each field's type. StateHasChanged then redraws the input and the boxes, since this
    /// method is called outside Blazor's parameter pipeline.
    /// </summary>
    public override void SetParameters(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _notifyEmail                            = SetStringParameter(NotifyEmail);
        _notifyOnFail                           = SetBooleanParameter(NotifyOnFail);
        _notifyOnSuccess                        = SetBooleanParameter(NotifyOnSuccess);

        StateHasChanged();
    }

    /// <summary>
    /// Returns three entries in a fixed order, address, failure flag and success flag. GetParameter
    /// is called with a string once and with a bool twice, each time paired with the key that
    /// SetParameters read from.
    /// </summary>
    public override TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var notifyEmail = GetParameter(_notifyEmail, NotifyEmail);
        var notifyOnFail = GetParameter(_notifyOnFail, NotifyOnFail);
        var notifyOnSuccess = GetParameter(_notifyOnSuccess, NotifyOnSuccess);

        return
        [
            notifyEmail,
            notifyOnFail,
            notifyOnSuccess
        ];
    }
}
