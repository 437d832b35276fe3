/*
 * Holds the Blazor code-behind that edits settings for four scheduled report tasks. It serves
 * every identifier listed in TaskIds and leaves TaskId empty. SetParametersAsync passes the
 * incoming parameters to the base class, then loads the organization dropdown, then reads the
 * email, organization and remove-after-run values by key. GetParameters writes the same three
 * values back under the same keys.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class OrganizationUsersReport : ScheduleTaskBase
{
    /// <summary>
    /// These keys are used both when values are read and when they are written back, so renaming
    /// one stops a saved value from coming back.
    /// </summary>
    private const string Email = "EMAIL";
    private const string OrganizationId = "ORGANIZATION_ID";
    private const string RemoveScheduleAfterExecution = "REMOVE_SCHEDULE_AFTER_EXECUTION";

    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;

    public override string TaskId { get; } = string.Empty;

    public override string[] TaskIds { get; } =
    [
        "SCHEDULE_TASK_EXCHANGE_DISTRIBUTION_LISTS_REPORT",
        "SCHEDULE_TASK_EXCHANGEONLINE_DISTRIBUTION_LISTS_REPORT",
        "SCHEDULE_TASK_EXCHANGEONLINE_MESG_REPORT",
        "SCHEDULE_TASK_ORGANIZATION_USERS_REPORT"
    ];

    /// <summary>
    /// Stays null if loading the organizations fails, which is why the fallback below uses
    /// null-conditional access.
    /// </summary>
    private DropdownItem<string>[] _organizations;
    private string _email = null!;
    private string _organizationId = null!;
    private bool _removeScheduleAfterExecution;

    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The organizations must be loaded before the fallback below runs; otherwise that fallback
        // would find no list to pick from.
        await GetOrganizations();

        _email = SetStringParameter(Email);
        _organizationId = SetStringParameter(OrganizationId);
        _removeScheduleAfterExecution = SetBooleanParameter(RemoveScheduleAfterExecution);

        // Example: if no organization id is stored and the list is [("id-a", "Alpha"), ("id-b",
        // "Beta")], the key "id-a" is chosen. If the list is null or empty, the id becomes null.
        if (string.IsNullOrEmpty(_organizationId))
            _organizationId = _organizations?.FirstOrDefault()?.Key;
        
        // Asks for a re-render so the fields and the dropdown show the values just loaded.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var email = GetParameter(_email, Email);
        var organizationId = GetParameter(_organizationId, OrganizationId);
        var removeScheduleAfterExecution = GetParameter(_removeScheduleAfterExecution, RemoveScheduleAfterExecution);

        // Returns the values in the order email, organization, remove flag.
        return [email, organizationId, removeScheduleAfterExecution];
    }

    private async Task GetOrganizations()
    {
        try
        {
            // If PackageId is null, the type's default value is sent instead.
            var packageId = (await Menu.Defaults.Value).PackageId ?? default;
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

            // Sorts by name, then drops organizations with an empty id, because such an entry
            // could not be stored as a selection.
            _organizations = organizations
                        .OrderBy(org => org.Name)
                        .Where(org => !string.IsNullOrEmpty(org.OrganizationId))
                        .Select(org => new DropdownItem<string>(org.OrganizationId, org.Name))
                        .ToArray();
        }
        catch (Exception e)
        {
            // Shows any failure as a toast and leaves _organizations as it was.
            await ErrorHelper.ToastError(JS, e);
        }
    }
}
