/*
 * Edits the one parameter of a pending consent check schedule, an organization item id picked from
 * the hosted organizations sorted by name. SetParametersAsync passes the saved parameters to the
 * base, refetches the organization list, sets the id through SetIntegerParameter and rerenders.
 * GetParameters returns the id under the ORGANIZATION_ITEM_ID key.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using CH = TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class AzurePendingConsentCheck : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_AZURE_PENDING_CONSENT_CHECK";

    #region Dependency

    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    #endregion

    public override bool AllowSetParrametersForNewSchedule => true;

    #region Task parameters

    private const string OrganizationItemIdParameter = "ORGANIZATION_ITEM_ID";

    private int _organizationItemId;

    #endregion

    private Select2Item[] _organizations;

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        await base.SetParametersAsync(parameters);

        // The list is loaded before the id is set, so both are present in the same render. Load
        // errors are shown as a toast inside BindDropdownsItems and do not stop the id from being
        // set.
        await BindDropdownsItems();

        _organizationItemId = SetIntegerParameter(OrganizationItemIdParameter);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        ScheduleTaskParameterInfoUi organizationItemId = GetParameter(_organizationItemId, OrganizationItemIdParameter);

        return new[]
        {
            organizationItemId
        };
    }

    private async Task BindDropdownsItems()
    {
        try
        {
            int packageId = (await Menu.Defaults.Value).PackageId.GetValueOrDefault();

            var organizations = (await AzureDashboardController.GetAllHostedOrganizations(packageId, true)).OrderBy(o => o.Name);

            // Each value is the integer item id formatted with the invariant culture, so an id
            // such as 7 becomes the text 7 regardless of culture. If the request throws,
            // _organizations keeps its earlier value.
            _organizations = organizations
                .Select(item => new Select2Item
                {
                    Text  = item.Name,
                    Value = item.OrgItemId.ToString(CultureInfo.InvariantCulture)
                })
                .ToArray();
        }
        catch (Exception e)
        {
            await CH.ToastError(Js, e);
        }
    }
}
