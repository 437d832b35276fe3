/*
 * Moves four text settings between a parameter array and four bound text inputs for one report
 * task. SetParameters copies each stored entry into its field by key and redraws. Each input
 * writes its edits straight into the same field. GetParameters then collects all four fields into
 * a new array in key order. Nothing here checks the contents of any field, so a pattern is saved
 * exactly as typed, even if empty or not a valid regular expression.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Settings form for the Solvitia program report task. It edits one notification address and three
/// match patterns, and carries them as string parameters under the keys below.
/// </summary>
public class SolvitiaProgramReport : ScheduleTaskBase
{
    /// <summary>
    /// Keys for the four entries. The same strings are declared separately in
    /// SolvitiaReportNotCompliantAccounts, so renaming one here does not rename it there.
    /// </summary>
    private const string EmailAddressToNotify                                                             = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string OfficeAppRegex                                                                   = "OFFICE_APP_REGEX";
    private const string ProjectAppRegex                                                                  = "PROJECT_APP_REGEX";
    private const string VisioAppRegex                                                                    = "VISIO_APP_REGEX";

    /// <summary>
    /// Fixed task identifier for this form; it does not change with the loaded parameters.
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_SOLVITIA_PROGRAM_REPORT";

    /// <summary>
    /// One field per input; each string is null until SetParameters assigns it or the user types
    /// into its box.
    /// </summary>
    private string _emailAddressToNotify;
    private string _officeAppRegex;
    private string _projectAppRegex;
    private string _visioAppRegex;

    /// <summary>
    /// Four identical editor groups, each with a label, a text input and a two-way binding. Frames
    /// are numbered 0 to 26, and those sequence numbers must stay unique and in source order for
    /// Blazor's render diff, so inserting a group means renumbering the groups after it.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        // The label is resolved by LocalizationHelper from the word EmailAddressToNotify, with
        // this component's type as the type argument. The raw string literal trims the indentation
        // set by its closing quotes, which leaves just that word.
        __builder.AddComponentParameter(1, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.SolvitiaProgramReport>(this, """
                                                                                                                                                                                                                          EmailAddressToNotify
                                                                                                                                                                                                                          """)));
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _emailAddressToNotify

#line default
#line hidden
#nullable disable
            );
            // A change in the text input is stored in _emailAddressToNotify. Because the
            // callback's receiver is this component, Blazor re-renders it after the write.
            __builder2.AddComponentParameter(5, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _emailAddressToNotify

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Line breaks between the address group and the first pattern group; the same markup is
        // added between each pair of later groups.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(7);
        // Label key OfficeAppRegex. As with the other labels, the word passed here is the lookup
        // key, and it matches the constant's name rather than its stored value.
        __builder.AddComponentParameter(8, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.SolvitiaProgramReport>(this, """
                                                                                                                                                                                                                          OfficeAppRegex
                                                                                                                                                                                                                          """)));
        __builder.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
            __builder2.AddComponentParameter(11, "Value", 
#nullable restore
#line (17,14)-(20,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _officeAppRegex

#line default
#line hidden
#nullable disable
            );
            // Writes edits to _officeAppRegex. The text is kept as typed and is not parsed as a
            // pattern in this class.
            __builder2.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _officeAppRegex = __value, 
#nullable restore
#line (17,14)-(20,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _officeAppRegex

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(13, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(14);
        // Label for the third group, looked up by ProjectAppRegex.
        __builder.AddComponentParameter(15, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.SolvitiaProgramReport>(this, """
                                                                                                                                                                                                                          ProjectAppRegex
                                                                                                                                                                                                                          """)));
        __builder.AddAttribute(16, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(17);
            __builder2.AddComponentParameter(18, "Value", 
#nullable restore
#line (24,14)-(27,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _projectAppRegex

#line default
#line hidden
#nullable disable
            );
            // Writes edits to _projectAppRegex and triggers a re-render through the receiver
            // argument.
            __builder2.AddComponentParameter(19, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _projectAppRegex = __value, 
#nullable restore
#line (24,14)-(27,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _projectAppRegex

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(20, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(21);
        // Label for the last group, looked up by VisioAppRegex.
        __builder.AddComponentParameter(22, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.SolvitiaProgramReport>(this, """
                                                                                                                                                                                                                          VisioAppRegex
                                                                                                                                                                                                                          """)));
        __builder.AddAttribute(23, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(24);
            __builder2.AddComponentParameter(25, "Value", 
#nullable restore
#line (31,14)-(34,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _visioAppRegex

#line default
#line hidden
#nullable disable
            );
            // Writes edits to _visioAppRegex; this is the last frame group, numbered 21 to 26.
            __builder2.AddComponentParameter(26, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _visioAppRegex = __value, 
#nullable restore
#line (31,14)-(34,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\SolvitiaProgramReport.razor"
            _visioAppRegex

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
    /// The base call runs first because each lookup below is given only a key. All four values go
    /// through SetStringParameter. StateHasChanged is required because this method is invoked
    /// directly, so Blazor would not otherwise redraw the inputs with the loaded text.
    /// </summary>
    public override void SetParameters(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _emailAddressToNotify                   = SetStringParameter(EmailAddressToNotify);
        _officeAppRegex                         = SetStringParameter(OfficeAppRegex);
        _projectAppRegex                        = SetStringParameter(ProjectAppRegex);
        _visioAppRegex                          = SetStringParameter(VisioAppRegex);

        StateHasChanged();
    }

    /// <summary>
    /// Builds a new array of four entries in the same order as the inputs: address, then the three
    /// patterns. Each entry is made by GetParameter from a field's current text and its key, so
    /// unsaved typing in the inputs is included.
    /// </summary>
    public override TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var officeAppRegex = GetParameter(_officeAppRegex, OfficeAppRegex);
        var projectAppRegex = GetParameter(_projectAppRegex, ProjectAppRegex);
        var visioAppRegex = GetParameter(_visioAppRegex, VisioAppRegex);

        return
        [
            emailAddressToNotify,
            officeAppRegex,
            projectAppRegex,
            visioAppRegex
        ];
    }
}
