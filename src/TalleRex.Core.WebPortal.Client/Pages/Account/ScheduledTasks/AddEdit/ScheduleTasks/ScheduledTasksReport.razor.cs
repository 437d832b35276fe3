/*
 * Edits the scheduled-tasks report task, which holds a notification email, an organization, a
 * number of days back, and three flags that decide whether errors, warnings and infos are
 * included. On initialization it loads the organizations hosted under the current menu package
 * into a dropdown headed by a null-keyed "all customers" entry. SetParametersAsync restores all
 * six values from the stored parameters, and GetParameters returns them in a fixed order. Each
 * input is bound two ways to its private field, so those fields are the one state shared by the
 * form and GetParameters.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ScheduledTasksReport : ScheduleTaskBase
{
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;
    
    /// <summary>
    /// Starts empty so the dropdown and the organization fallback work before loading finishes, or
    /// after it fails.
    /// </summary>
    private DropdownItem<string>[] _organizations = [];
    
    /// <summary>
    /// Each of these six keys is read in SetParametersAsync and written in GetParameters. Changing
    /// a key on only one side means a saved value is no longer found when the task is reopened.
    /// </summary>
    private const string EmailAddressToNotifyParameter = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string IncludeErrorsParameter = "INCLUDE_ERRORS";
    private const string IncludeWarningsParameter = "INCLUDE_WARNINGS";
    private const string IncludeInfosParameter = "INCLUDE_INFOS";
    private const string OrganizationIdParameter = "ORGANIZATION_ID";
    private const string DaysBeforeParameter = "DAYS_BEFORE";
    
    private string? _emailAddressToNotify;
    private string? _organizationId;
    /// <summary>
    /// For a new task with no stored values, the flags start as false and the day count as 0.
    /// </summary>
    private bool _includeErrors;
    private bool _includeWarnings;
    private bool _includeInfos;
    private int _daysBefore;
    
    public override string TaskId => "SCHEDULE_TASK_SCHEDULED_TASKS_REPORT";

    protected override async Task OnInitializedAsync()
    {
        // The organizations are awaited before the base initialization, so the list is filled
        // before later steps such as the organization fallback can use it.
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // The email and organization may be null, for example when nothing has been typed or "all
        // customers" is chosen; they are passed on unchanged.
        var parameterEmailAddressToNotify = GetParameter(_emailAddressToNotify!, EmailAddressToNotifyParameter);
        var parameterOrganization = GetParameter(_organizationId!, OrganizationIdParameter);
        var parameterIncludeErrors = GetParameter(_includeErrors, IncludeErrorsParameter);
        var parameterIncludeWarnings = GetParameter(_includeWarnings, IncludeWarningsParameter);
        var parameterIncludeInfos = GetParameter(_includeInfos, IncludeInfosParameter);
        var parameterDaysBefore = GetParameter(_daysBefore, DaysBeforeParameter);
        
        // The array order is email, organization, errors, warnings, infos, days. This is not the
        // on-screen checkbox order, which is infos, warnings, errors.
        return [parameterEmailAddressToNotify, parameterOrganization, parameterIncludeErrors, parameterIncludeWarnings, parameterIncludeInfos, parameterDaysBefore];
    }

    /// <summary>
    /// Unlike the other editors here, this one restores its values in the async override. The base
    /// call must complete first because every lookup below takes only a key.
    /// </summary>
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await base.SetParametersAsync(parameters);
        
        _organizationId = SetStringParameter(OrganizationIdParameter);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotifyParameter);
        _includeErrors = SetBooleanParameter(IncludeErrorsParameter);
        _includeWarnings = SetBooleanParameter(IncludeWarningsParameter);
        _includeInfos = SetBooleanParameter(IncludeInfosParameter);
        // The day count is bound to a NumberInput<int>, and no range is applied here, so 0 or a
        // negative value is stored as entered.
        _daysBefore = SetIntegerParameter(DaysBeforeParameter);
        
        // Example: if no organization is stored and the list has loaded, the first item is "all
        // customers" with a null key, so the field stays null. If the list is still empty,
        // FirstOrDefault also returns null.
        if (string.IsNullOrEmpty(_organizationId))
            _organizationId = _organizations?.FirstOrDefault()?.Key;
        
        StateHasChanged();
    }

    private async Task GetOrganizations()
    {
        try
        {
            var dropdownItems = new List<DropdownItem<string>>();
            
            // When the menu defaults carry no package, 0 is sent as the package id.
            var packageSelected = (await Menu.Defaults.Value).PackageId ?? 0;
            
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageSelected, false);

            // This null-keyed, localized entry must stay at index 0, because the fallback in
            // SetParametersAsync takes the first item's key.
            dropdownItems.Add(new DropdownItem<string>(null!, LocalizationHelper.Localize<ScheduledTasksReport>(this, "AllCustomers")));
            
            foreach (var org in organizations)
                dropdownItems.Add(new DropdownItem<string>(org.OrganizationId, org.Name));
            
            // The array is replaced only once every item is built, so a failed request leaves the
            // earlier list in place, which is empty at first.
            _organizations = [..dropdownItems];
        }
        catch (Exception ex)
        {
            // Errors from the menu defaults or the controller become an error toast and are not
            // rethrown, so the form still renders with whatever list it had.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "EmailAddressToNotify", ((string)(null)))));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", _emailAddressToNotify);
            // Typed text goes straight into _emailAddressToNotify, the field GetParameters reads.
            __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\r\n");
        __builder.OpenComponent<EditorWithLabel>(7);
        __builder.AddComponentParameter(8, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "OrganizationId", ((string)(null)))));
        __builder.AddComponentParameter(9, "LabelClass", "form-label d-block");
        __builder.AddAttribute(10, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<DropdownSelector<string>>(11);
            __builder2.AddComponentParameter(12, "Class", "styled-as-input");
            // The list is read on every render; it stays empty until the organizations have been
            // loaded.
            __builder2.AddComponentParameter(13, "Items", _organizations.ToDropdownSelectorItems());
            // A null _organizationId shows the "all customers" entry as selected, since that
            // entry's key is null.
            __builder2.AddComponentParameter(14, "SelectedValue", _organizationId);
            __builder2.AddComponentParameter(15, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationId = __value, _organizationId)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(16, "\r\n");
        __builder.OpenComponent<EditorWithLabel>(17);
        __builder.AddComponentParameter(18, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "DaysBefore", ((string)(null)))));
        __builder.AddAttribute(19, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<NumberInput<int>>(20);
            // Whatever the number input yields is written back into _daysBefore, the value
            // GetParameters saves under DAYS_BEFORE.
            __builder2.AddComponentParameter(21, "Value", _daysBefore);
            __builder2.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _daysBefore = __value, _daysBefore)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(23, "\r\n");
        __builder.OpenComponent<EditorWithLabel>(24);
        // The three flag checkboxes sit in one labeled group, using the localized "Title" text and
        // the ste-checkbox-group class.
        __builder.AddComponentParameter(25, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "Title", ((string)(null)))));
        __builder.AddComponentParameter(26, "Class", "ste-checkbox-group");
        __builder.AddAttribute(27, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<CheckBox>(28);
            __builder2.AddComponentParameter(29, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "IncludeInfos", ((string)(null)))));
            // Toggling writes the flag field and re-renders the component; the new value reaches
            // the stored parameters only through GetParameters.
            __builder2.AddComponentParameter(30, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_includeInfos));
            __builder2.AddComponentParameter(31, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _includeInfos = __value, _includeInfos))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(32, "\r\n    ");
            __builder2.OpenComponent<CheckBox>(33);
            __builder2.AddComponentParameter(34, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "IncludeWarnings", ((string)(null)))));
            // Bound to _includeWarnings, the value saved under INCLUDE_WARNINGS.
            __builder2.AddComponentParameter(35, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_includeWarnings));
            __builder2.AddComponentParameter(36, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _includeWarnings = __value, _includeWarnings))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(37, "\r\n    ");
            __builder2.OpenComponent<CheckBox>(38);
            __builder2.AddComponentParameter(39, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<ScheduledTasksReport>(this, "IncludeErrors", ((string)(null)))));
            // Bound to _includeErrors, the value saved under INCLUDE_ERRORS; it is shown last here
            // but listed first among the flags in GetParameters.
            __builder2.AddComponentParameter(40, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_includeErrors));
            __builder2.AddComponentParameter(41, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<bool>>(EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _includeErrors = __value, _includeErrors))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
