/*
 * Edits the single organization parameter of a managed devices sync schedule. OnInitializedAsync
 * builds the dropdown list before calling the base. SetParametersAsync reads the saved value and
 * falls back to the first list entry when that value is empty. GetParameters writes the chosen
 * value back under ORGANIZATION_ID. When the list is built, it starts with a localized
 * all-customers entry whose key is null, followed by the hosted organizations in the order the
 * controller returns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class AzureManagedDevicesSync : ScheduleTaskBase
{
    public override string TaskId => "SCHEDULE_TASK_AZURE_MANAGED_DEVICES_SYNC";

    #region Dependency

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    #endregion

    #region Task parameters
        
    private const string OrganizationIdParameter = "ORGANIZATION_ID";

    #endregion

    private DropdownItem<string>[] _organizations;
    private string _organizationId;

    protected override async Task OnInitializedAsync()
    {
        await GetOrganizations();

        await base.OnInitializedAsync();
    }
    
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        ScheduleTaskParameterInfoUi tenanyGuids = GetParameter(_organizationId, OrganizationIdParameter);

        return new[]
        {
            tenanyGuids
        };
    }

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await base.SetParametersAsync(parameters);

        _organizationId = SetStringParameter(OrganizationIdParameter);

        // The first entry is the all-customers item with a null key, so an empty or missing saved
        // value ends up null. The null checks also cover a list that failed to load or is not yet
        // built.
        if (string.IsNullOrEmpty(_organizationId))
        {
            _organizationId = _organizations?.FirstOrDefault()?.Key;
        }

        StateHasChanged();
    }
    
    private async Task GetOrganizations()
    {
        try
        {
            List<DropdownItem<string>> dropdownItems    = [];
            // A missing package id is passed to the request as 0.
            int                        packageId        = (await Menu.Defaults.Value).PackageId.GetValueOrDefault();
            Dto.Organizations.Organization.OrgUi[] hostedOrgsAzure = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);
            
            // Keys are organization ids kept as strings, not item ids, and the null key stands for
            // all customers.
            dropdownItems.Add(new(null,  LocalizationHelper.Localize<AzureManagedDevicesSync>(this, "AllCustomers")));
            
            foreach (Dto.Organizations.Organization.OrgUi azure in hostedOrgsAzure)
            {
                dropdownItems.Add(new(azure.OrganizationId,  azure.Name));
            }

            _organizations = dropdownItems.ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
