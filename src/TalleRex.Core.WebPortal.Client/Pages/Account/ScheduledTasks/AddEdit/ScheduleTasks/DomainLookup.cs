/*
 * Renders the settings form for the domain lookup scheduled task and converts between its editable
 * fields and the task's parameter list. SetParametersAsync hands the incoming parameters to the
 * base class, then reads MAIL_TO, PAUSE_BETWEEN_QUERIES and TEST_MODE into three private fields.
 * The check box, text input and number input bind two-way to those fields. GetParameters turns the
 * current field values back into one parameter entry per key. Until SetParametersAsync runs, the
 * fields hold their defaults (null, 0 and false), and GetParameters returns those.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class DomainLookup : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_DOMAIN_LOOKUP";

    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    private string _mailTo;

    /// <summary>
    /// Parameter keys passed to the base Set*Parameter and GetParameter helpers; the same key is
    /// used for reading and for writing, so changing one changes which stored value this form loads
    /// and saves.
    /// </summary>
    private const string MailTo = "MAIL_TO";
    private const string PauseBetweenQueries = "PAUSE_BETWEEN_QUERIES";
    private const string TestMode = "TEST_MODE";

    private int _pauseBetweenQueries;
    private bool _testMode;

    /// <summary>
    /// Builds the form in three blocks: a check box inside a FormGroup, a hint paragraph, and two
    /// labelled editors. The integer in each call is the render sequence number Blazor uses to
    /// match frames between renders, so each must stay constant and unique within this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<FormGroup>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<CheckBox>(2);
            __builder2.AddComponentParameter(3, "Label", LocalizationHelper.Localize<DomainLookup>(this, "TestMode"));
            __builder2.AddComponentParameter(4, "Checked", _testMode);
            // Two-way binding: the inferred callback writes the new value into _testMode, and
            // creating it with this component as receiver makes Blazor re-render this component
            // after the change.
            __builder2.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _testMode = __value, _testMode)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenElement(7, "p");
        __builder.AddAttribute(8, "class", "text-muted");
        // Explanatory text only; it binds to no field and adds nothing to GetParameters.
        __builder.AddContent(9, LocalizationHelper.Localize<DomainLookup>(this, "ResolversFromDomainPolicy"));
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(11);
        __builder.AddComponentParameter(12, "Label", LocalizationHelper.Localize<DomainLookup>(this, "MailTo"));
        __builder.AddAttribute(13, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<TextInput<string>>(14);
            __builder2.AddComponentParameter(15, "Value", _mailTo);
            __builder2.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _mailTo = __value, _mailTo)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(17, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(18);
        __builder.AddComponentParameter(19, "Label", LocalizationHelper.Localize<DomainLookup>(this, "PauseBetweenQueries"));
        __builder.AddAttribute(20, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<NumberInput<int>>(21);
            __builder2.AddComponentParameter(22, "Value", _pauseBetweenQueries);
            __builder2.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _pauseBetweenQueries = __value, _pauseBetweenQueries)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Runs first because the Set*Parameter helpers below receive only a key, so they read from
        // the parameters passed here.
        base.SetParameters(parameters);

        _mailTo = SetStringParameter(MailTo);
        _pauseBetweenQueries = SetIntegerParameter(PauseBetweenQueries);
        _testMode = SetBooleanParameter(TestMode);

        // Re-renders so the inputs show the loaded values; the method does no real asynchronous
        // work, hence the completed task.
        StateHasChanged();
        await Task.CompletedTask;
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var mailTo = GetParameter(_mailTo, MailTo);
        var pauseBetweenQueries = GetParameter(_pauseBetweenQueries, PauseBetweenQueries);
        var testMode = GetParameter(_testMode, TestMode);

        // The returned array keeps this order: mail address, pause, test mode.
        return new[] { mailTo, pauseBetweenQueries, testMode };
    }
}
