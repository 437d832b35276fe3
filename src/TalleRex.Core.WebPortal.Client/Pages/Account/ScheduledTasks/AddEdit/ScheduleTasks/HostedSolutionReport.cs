/*
 * Renders the editor for one scheduled task type: a localized email text box and three localized
 * checkboxes, each bound two-way to a private field. SetParameters first hands the stored
 * parameter array to the base class, then copies the four values into the fields by key and asks
 * for a re-render. GetParameters turns the current field values back into parameters under the
 * same keys. Both directions use the same key constants, so renaming a constant changes the stored
 * key for loading and saving alike.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;


namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class HostedSolutionReport : ScheduleTaskBase
{
    public override string TaskId => "SCHEDULE_TASK_HOSTED_SOLUTION_REPORT";
    
    /// <summary>
    /// Keys under which each value is read in SetParameters and written in GetParameters.
    /// </summary>
    private const string Email = "EMAIL";
    private const string ExchangeReport = "EXCHANGE_REPORT";
    private const string SharePointReport = "SHAREPOINT_REPORT";
    private const string OrganizationReport = "ORGANIZATION_REPORT";

    /// <summary>
    /// Backing fields for the controls. They hold their defaults (null and false) until
    /// SetParameters runs, and edits in the controls write straight back into them.
    /// </summary>
    private string? _email;
    private bool _exchangeReport;
    private bool _sharePointReport;
    private bool _organizationReport;

    /// <summary>
    /// Each builder call carries a fixed sequence number that Blazor uses to match frames between
    /// renders. Keep the numbers unique and constant per call site, and never compute them at run
    /// time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<EditorWithLabel>(0);
        b.AddComponentParameter(1, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<HostedSolutionReport>(this, "Email"));
        b.AddComponentParameter(2, nameof(EditorWithLabel.ChildContent), (RenderFragment)(b5 =>
        {
            b5.OpenComponent<TextInput<string>>(3);
            b5.AddComponentParameter(4, "Value", _email);
            // The text box pushes edits back through this callback. Its receiver is this
            // component, so each edit also re-renders it.
            b5.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => _email = __value));
            b5.CloseComponent();
        }));
        b.CloseComponent();
        
        // Inserts blank-line whitespace between the groups; it adds no visible element.
        b.AddMarkupContent(6, "\r\n\r\n");
        b.OpenComponent<FormGroup>(7);
        b.AddComponentParameter(8, nameof(FormGroup.ChildContent), (RenderFragment)(b6 =>
        {
            b6.OpenComponent<CheckBox>(9);
            b6.AddComponentParameter(10, nameof(CheckBox.Label), LocalizationHelper.Localize<HostedSolutionReport>(this, "ExchangeReport"));
            b6.AddComponentParameter(11, nameof(CheckBox.Checked), _exchangeReport);
            b6.AddComponentParameter(12, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, __value => _exchangeReport = __value));
            b6.CloseComponent();
        }));
        b.CloseComponent();
        
        b.AddMarkupContent(13, "\r\n\r\n");
        b.OpenComponent<FormGroup>(14);
        b.AddComponentParameter(15, nameof(FormGroup.ChildContent), (RenderFragment)(b3 =>
        {
            b3.OpenComponent<CheckBox>(16);
            b3.AddComponentParameter(17, nameof(CheckBox.Label), LocalizationHelper.Localize<HostedSolutionReport>(this, "SharePointReport"));
            b3.AddComponentParameter(18, nameof(CheckBox.Checked), _sharePointReport);
            b3.AddComponentParameter(19, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, __value => _sharePointReport = __value));
            b3.CloseComponent();
        }));
        b.CloseComponent();
        
        b.AddMarkupContent(20, "\r\n\r\n");
        b.OpenComponent<FormGroup>(21);
        b.AddComponentParameter(22, nameof(FormGroup.ChildContent), (RenderFragment)(b4 =>
        {
            b4.OpenComponent<CheckBox>(23);
            b4.AddComponentParameter(24, nameof(CheckBox.Label), LocalizationHelper.Localize<HostedSolutionReport>(this, "OrganizationReport"));
            b4.AddComponentParameter(25, nameof(CheckBox.Checked), _organizationReport);
            b4.AddComponentParameter(26, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, __value => _organizationReport = __value));
            b4.CloseComponent();
        }));
        b.CloseComponent();
    }
        
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The base call must come first, because the Set…Parameter lookups below run only after
        // the base class has received this array.
        base.SetParameters(parameters);
        _email = SetStringParameter(Email);
        _exchangeReport = SetBooleanParameter(ExchangeReport);
        _sharePointReport = SetBooleanParameter(SharePointReport);
        _organizationReport = SetBooleanParameter(OrganizationReport);
        // The fields are not component parameters, so assigning them alone does not re-render;
        // this call makes the controls show the loaded values.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailParameter = GetParameter(_email, Email);
        var exchangeReport = GetParameter(_exchangeReport, ExchangeReport);
        var sharePointReport = GetParameter(_sharePointReport, SharePointReport);
        var organizationReport = GetParameter(_organizationReport, OrganizationReport);
        
        // All four values are returned every time, in field order, even when the email is null or
        // a checkbox is false.
        return [emailParameter, exchangeReport, sharePointReport, organizationReport];
    }
}
