/*
 * Editor for the Windows Autopilot sync task: it shows a dropdown of hosted organizations, headed
 * by an "All customers" entry with a null key, bound to _organizationId and saved as
 * ORGANIZATION_ID. OnInitializedAsync loads the list through AzureDashboardController.
 * SetParametersAsync reads the stored id and falls back to the first list item when the id is
 * empty. The stored organization is applied only in SetParametersAsync, not in SetParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class WindowsAutopilotSync : ScheduleTaskBase
{
    private const string OrganizationIdParameter = "ORGANIZATION_ID";

    private DropdownItem<string>[]? _organizations;
    /// <summary>
    /// Null stands for the "All customers" entry.
    /// </summary>
    private string? _organizationId;

    public override string TaskId => "SCHEDULE_TASK_WINDOWS_AUTOPILOT_SYNC";

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }
    
    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<WindowsAutopilotSync>(this, "OrganizationId")));
        __builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(4);
            __builder2.AddComponentParameter(5, "Class", "styled-as-input");
            __builder2.AddComponentParameter(6, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<string>>>(TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(_organizations)));
            __builder2.AddComponentParameter(7, "SelectedValue", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_organizationId));
            __builder2.AddComponentParameter(8, "SelectedValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<string>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationId = __value, _organizationId))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // A null id, meaning the "All customers" choice, is saved as an empty string by
        // GetParameter.
        var organizationIdParam = GetParameter(_organizationId!, OrganizationIdParameter);

        return [organizationIdParam];
    }
    
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The base stores the parameters first, and SetStringParameter then searches them.
        await base.SetParametersAsync(parameters);

        _organizationId = SetStringParameter(OrganizationIdParameter);
        
        // An empty stored id selects the first item, which is the null-key "All customers" entry
        // once the list is loaded, so saving and reloading "All customers" keeps it selected. If
        // the list has not loaded or failed to load, the id stays null.
        if (string.IsNullOrEmpty(_organizationId))
            _organizationId = _organizations?.FirstOrDefault()?.Key;

        StateHasChanged();
    }
    
    
    private async Task GetOrganizations()
    {
        try
        {
            var dropdownItems = new List<DropdownItem<string>>();
            // A missing PackageId becomes 0 through GetValueOrDefault before it is passed to the
            // hosted-organizations query.
            var packageId = (await Menu.Defaults.Value).PackageId.GetValueOrDefault(); 
            
            var customersList = await AzureDashboardController.GetAllHostedOrganizations(packageId, false);
            // Added before the customers so it is always first, which the fallback in
            // SetParametersAsync depends on.
            dropdownItems.Add(new DropdownItem<string>(null, LocalizationHelper.Localize<WindowsAutopilotSync>(this, "AllCustomers")));
            
            foreach (var customer in customersList)
                dropdownItems.Add(new DropdownItem<string>(customer.OrganizationId, customer.Name));

            // Assigned only after the list is complete. On any exception, _organizations stays
            // null and the error is shown as a toast.
            _organizations = dropdownItems.ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
