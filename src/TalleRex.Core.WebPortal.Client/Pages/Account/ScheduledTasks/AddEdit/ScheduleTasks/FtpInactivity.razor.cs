/*
 * Edits the FTP inactivity scheduled task, which holds an email address to notify and an
 * organization picked from a dropdown. On initialization it fetches the organizations hosted under
 * the current menu package and turns them into dropdown items, with an "all customers" entry first
 * whose key is null. SetParameters restores both values from the stored parameters and, when no
 * organization is stored, falls back to the first dropdown item's key. GetParameters writes both
 * fields back out. Both inputs are bound two ways to the private fields, so whatever the user
 * types or selects is what GetParameters returns.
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

public class FtpInactivity : ScheduleTaskBase
{
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;
    
    /// <summary>
    /// Starts empty so rendering and the fallback in SetParameters work before the organizations
    /// load, or when loading fails.
    /// </summary>
    private DropdownItem<string>[] _organizations = [];
    
    private const string EmailAddressToNotifyParameter = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string OrganizationIdParameter = "ORGANIZATION_ID";
    
    private string? _emailAddressToNotify;
    private string? _organizationId;
    
    public override string TaskId => "SCHEDULE_TASK_FTP_INACTIVITY";

    protected override async Task OnInitializedAsync()
    {
        // Loading is awaited before the base initialization. The organization fallback in
        // SetParameters only finds an item if this list is already filled when it runs.
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Either field may be null here, for example when nothing has been typed or when the
        // null-keyed "all customers" entry is selected; the value is passed on unchanged.
        var parameterEmailAddressToNotify = GetParameter(_emailAddressToNotify!, EmailAddressToNotifyParameter);
        var parameterOrganization = GetParameter(_organizationId!, OrganizationIdParameter);
        
        return [parameterEmailAddressToNotify, parameterOrganization];
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The lookups below take only a key, so they read from the array this base call has just
        // received; keep it first.
        base.SetParameters(parameters);
        
        _organizationId = SetStringParameter(OrganizationIdParameter);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotifyParameter);
        
        // Example: if the stored organization is empty and the list has loaded, the first item is
        // "all customers" with a null key, so the field stays null. If the list is still empty,
        // FirstOrDefault also gives null.
        if (string.IsNullOrEmpty(_organizationId))
            _organizationId = _organizations?.FirstOrDefault()?.Key;
        
        StateHasChanged();
    }

    private async Task GetOrganizations()
    {
        try
        {
            var dropdownItems = new List<DropdownItem<string>>();
            
            // When the menu defaults have no package, 0 is passed as the package id.
            var packageSelected = (await Menu.Defaults.Value).PackageId ?? 0;
            
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageSelected, false);

            // This null-keyed, localized entry must stay first, because the fallback in
            // SetParameters takes the first item's key.
            dropdownItems.Add(new DropdownItem<string>(null!, LocalizationHelper.Localize<FtpInactivity>(this, "AllCustomers")));
            
            foreach (var org in organizations)
                dropdownItems.Add(new DropdownItem<string>(org.OrganizationId, org.Name));
            
            // The array is swapped in only after every item is built, so a failed request keeps
            // the previous list, which is empty at first.
            _organizations = [..dropdownItems];
        }
        catch (Exception ex)
        {
            // Any failure, whether reading the menu defaults or calling the controller, is shown
            // as an error toast and not rethrown, so the form still renders with whatever list it
            // had.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<FtpInactivity>(this, "EmailAddressToNotify", ((string)(null)))));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", _emailAddressToNotify);
            // Each keystroke's value is written into _emailAddressToNotify, which GetParameters
            // reads later.
            __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(6, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(7);
        __builder.AddComponentParameter(8, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<FtpInactivity>(this, "OrganizationId", ((string)(null)))));
        __builder.AddComponentParameter(9, "LabelClass", "form-label d-block");
        __builder.AddAttribute(10, "ChildContent", (RenderFragment)((__builder2) => {
            __builder2.OpenComponent<DropdownSelector<string>>(11);
            __builder2.AddComponentParameter(12, "Class", "styled-as-input");
            // The list is read on every render; it stays empty until the organizations have been
            // loaded.
            __builder2.AddComponentParameter(13, "Items", _organizations.ToDropdownSelectorItems());
            __builder2.AddComponentParameter(14, "SelectedValue", _organizationId);
            // Selecting the "all customers" entry sets _organizationId to null.
            __builder2.AddComponentParameter(15, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationId = __value, _organizationId)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
