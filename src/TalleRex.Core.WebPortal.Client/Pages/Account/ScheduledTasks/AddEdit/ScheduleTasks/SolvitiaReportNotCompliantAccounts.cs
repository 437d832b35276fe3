/*
 * Moves two text settings, a notification address and one pattern, between a parameter array and
 * two bound text inputs for its own task id. SetParameters fills both fields by key and redraws,
 * the inputs write edits back into the fields, and GetParameters packs both fields into a new
 * array in the same order. The two fields are the only state the steps share, and SetParameters
 * has to run before the inputs show stored values.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Settings form for the Solvitia non-compliant accounts report. It has the same address and Office
/// pattern keys as the program report form, but no Project or Visio patterns.
/// </summary>
public class SolvitiaReportNotCompliantAccounts : ScheduleTaskBase
{
    /// <summary>
    /// These key strings are equal to those in SolvitiaProgramReport, but they are separate
    /// constants. Keeping them in step across the two classes depends on editing both.
    /// </summary>
    private const string EmailAddressToNotify                                                             = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string OfficeAppRegex                                                                   = "OFFICE_APP_REGEX";

    /// <summary>
    /// Task identifier for this form; it differs from the program report's, though two of the keys
    /// are the same.
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_SOLVITIA_REPORT_NOTCOMPLIANT_ACCOUNTS";

    /// <summary>
    /// Both strings are null until SetParameters loads them or the user edits the inputs.
    /// </summary>
    private string _emailAddressToNotify;
    private string _officeAppRegex;

    /// <summary>
    /// Two editor groups with frames numbered 0 to 12. Blazor's diff relies on these sequence
    /// numbers staying unique and in source order within this method.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        // Label looked up by the word EmailAddressToNotify. The raw string literal removes the
        // indentation set by its closing quotes, leaving only the key.
        __builder.AddComponentParameter(1, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.SolvitiaReportNotCompliantAccounts>(this, """
                                                                                                                                                                                                                                        EmailAddressToNotify
                                                                                                                                                                                                                                        """)));
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaReportNotCompliantAccounts.razor"
            _emailAddressToNotify

#line default
#line hidden
#nullable disable
            );
            // Stores typed text in _emailAddressToNotify. The callback is created with this
            // component as receiver, so Blazor re-renders after each change.
            __builder2.AddComponentParameter(5, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaReportNotCompliantAccounts.razor"
            _emailAddressToNotify

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Line breaks between the address group and the pattern group.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(7);
        // Label for the single pattern input, looked up by OfficeAppRegex.
        __builder.AddComponentParameter(8, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.SolvitiaReportNotCompliantAccounts>(this, """
                                                                                                                                                                                                                                        OfficeAppRegex
                                                                                                                                                                                                                                        """)));
        __builder.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
            __builder2.AddComponentParameter(11, "Value", 
#nullable restore
#line (17,14)-(20,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaReportNotCompliantAccounts.razor"
            _officeAppRegex

#line default
#line hidden
#nullable disable
            );
            // Stores edits in _officeAppRegex exactly as typed, with no pattern check in this
            // class.
            __builder2.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _officeAppRegex = __value, 
#nullable restore
#line (17,14)-(20,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaReportNotCompliantAccounts.razor"
            _officeAppRegex

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The base call must come first because the two key-only lookups follow it. StateHasChanged
    /// redraws the inputs, since this method runs outside Blazor's parameter handling.
    /// </summary>
    public override void SetParameters(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _emailAddressToNotify                   = SetStringParameter(EmailAddressToNotify);
        _officeAppRegex                         = SetStringParameter(OfficeAppRegex);

        StateHasChanged();
    }

    /// <summary>
    /// Returns two entries, address then pattern, each built by GetParameter from the current field
    /// value and its key.
    /// </summary>
    public override TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var officeAppRegex = GetParameter(_officeAppRegex, OfficeAppRegex);

        return
        [
            emailAddressToNotify,
            officeAppRegex
        ];
    }
}
