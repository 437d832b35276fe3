/*
 * Edits two free-text settings, a mail address and a subject line, for the task named by TaskId,
 * and moves them in and out as a parameter array. The owner calls SetParameters to load stored
 * values into the two fields. The user then changes them through two bound text inputs drawn by
 * BuildRenderTree. GetParameters reads the fields back into a new array. The two fields are the
 * only state, and all three steps share them; the key constants tie each field to the same entry
 * on the way in and on the way out.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class RdsLocalAdminsReport : ScheduleTaskBase
{
    /// <summary>
    /// Keys for the parameter entries. SetParameters and GetParameters use the same constant for
    /// each field, so renaming a value changes the stored key on both sides at once.
    /// </summary>
    private const string Email                                                                            = "EMAIL";
    private const string Subject                                                                          = "SUBJECT";

    /// <summary>
    /// Fixed identifier that pairs this form with its scheduled task; it has no setter and does not
    /// depend on the loaded parameters.
    /// </summary>
    public override string TaskId => "SCHEDULE_TASK_RDS_LOCAL_ADMINS_REPORT";

    /// <summary>
    /// Backing values for the two text inputs; as string fields they are null until SetParameters
    /// assigns them or the user types.
    /// </summary>
    private string _email;
    private string _subject;

    /// <summary>
    /// The integer passed with each frame is its sequence number. Blazor's diff matches frames
    /// across renders by this number, so the numbers must stay unique and in source order within
    /// this method, 0 to 12 here.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        // The label is looked up through LocalizationHelper by the word Email, with this
        // component's type as the type argument. The closing quotes of the raw string literal set
        // how much indentation is removed, which leaves just that word.
        __builder.AddComponentParameter(1, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.RdsLocalAdminsReport>(this, """
                                                                                                                                                                                                                            Email
                                                                                                                                                                                                                            """)));
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RdsLocalAdminsReport.razor"
            _email

#line default
#line hidden
#nullable disable
            );
            // Two-way binding: when TextInput raises ValueChanged, the lambda stores the new text
            // in _email. Because the callback is created with this component as its receiver,
            // Blazor re-renders the component afterward, so Value shows the stored text.
            __builder2.AddComponentParameter(5, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _email = __value, 
#nullable restore
#line (10,14)-(13,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RdsLocalAdminsReport.razor"
            _email

#line default
#line hidden
#nullable disable
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // Literal line breaks placed between the two editor groups so they render apart.
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(7);
        __builder.AddComponentParameter(8, "Label", (object)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks.RdsLocalAdminsReport>(this, """
                                                                                                                                                                                                                            Subject
                                                                                                                                                                                                                            """)));
        __builder.AddAttribute(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
            __builder2.AddComponentParameter(11, "Value", 
#nullable restore
#line (17,14)-(20,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RdsLocalAdminsReport.razor"
            _subject

#line default
#line hidden
#nullable disable
            );
            __builder2.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _subject = __value, 
#nullable restore
#line (17,14)-(20,2) 18 "D:\Projects\WebPortal\Workspace\TalleRex.Core.WebPortal.Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\RdsLocalAdminsReport.razor"
            _subject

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
    /// Loads stored values into the fields. The base call runs first because the lookups below are
    /// given only a key and never the array. StateHasChanged is needed because this method is
    /// called directly, outside Blazor's own parameter flow, so nothing else would redraw the
    /// inputs with the loaded values.
    /// </summary>
    public override void SetParameters(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _email                                  = SetStringParameter(Email);
        _subject                                = SetStringParameter(Subject);

        StateHasChanged();
    }

    /// <summary>
    /// Builds a fresh array from the current field values, email first and subject second, with
    /// each value paired with its key by GetParameter. Text typed since SetParameters is included
    /// because the bindings have already written it into the fields.
    /// </summary>
    public override TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var email = GetParameter(_email, Email);
        var subject = GetParameter(_subject, Subject);

        return
        [
            email,
            subject
        ];
    }
}
