/*
 * Edits the parameters of an orphaned AD users report scheduled task: the organization to report
 * on, or all customers, and an email address to notify. On initialization it loads the hosted
 * organizations for the menu's default package into dropdown items. SetParameters copies stored
 * values into fields by key, and GetParameters packs those fields back under the same keys. A
 * loading failure is shown as a toast rather than thrown.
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
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class OrphanedAdUsersReport : ScheduleTaskBase
{
    /// <summary>
    /// Parameter keys shared by SetParameters and GetParameters, so a saved value reads back into
    /// the same field.
    /// </summary>
    private const string OrgItemId = "ORG_ITEM_ID";
    private const string Email = "EMAIL_ADDRESS_TO_NOTIFY";

    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;

    /// <summary>
    /// Interpolated string with no placeholders, so the task id is a fixed value.
    /// </summary>
    public override string TaskId => $"SCHEDULE_TASK_ORPHANED_AD_USERS_REPORT";

    /// <summary>
    /// Stays null until GetOrganizations completes, and remains null if loading fails.
    /// </summary>
    private DropdownItem<int>[] _organizations;
    private int _orgItemId;
    private string _email;

    /// <summary>
    /// Organizations load before base initialization, so the dropdown items exist before the stored
    /// parameters are applied.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _orgItemId = SetIntegerParameter(OrgItemId);
        _email = SetStringParameter(Email);

        // Requests a re-render so the newly applied values appear in the form.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var orgItemId = GetParameter(_orgItemId, OrgItemId);
        var email = GetParameter(_email, Email);

        // Fixed order: organization first, then email.
        return [orgItemId, email];
    }

    private async Task GetOrganizations()
    {
        try
        {
            var dropdownItems = new List<DropdownItem<int>>();
            // A null PackageId becomes 0, which is then passed to the controller.
            var packageId = (await Menu.Defaults.Value).PackageId ?? default;
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, false);

            // Key 0 stands for all customers and is placed first, so a stored ORG_ITEM_ID of 0
            // selects this entry.
            dropdownItems.Add(new(0, LocalizationHelper.Localize<OrphanedAdUsersReport>(this, "AllCustomers")));
            // Unlike OrganizationUsersReport, the list is neither sorted nor filtered here; it
            // keeps the order the controller returns.
            foreach (var org in organizations)
                dropdownItems.Add(new DropdownItem<int>(org.OrgItemId, org.Name));

            _organizations = dropdownItems.ToArray();
        }
        catch (Exception ex)
        {
            // The exception is not rethrown, so base initialization still runs afterwards.
            await ErrorHelper.ToastError(JS, ex);
        }
    }
}
