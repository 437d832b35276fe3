/*
 * Code-behind for a Blazor page that lists an organization's dynamic distribution lists, lets the
 * user delete them and shows quota figures. On initialization, missing query parameters are filled
 * from the menu defaults. FetchAsync loads the lists, records their count and then refreshes the
 * quota statistics. Delete asks for browser confirmation, runs the removal as a background action
 * and then reloads the table.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList;

/// <summary>
/// Defines an Exchange server Dynamic Distribution Lists page
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/dynamic-distribution-list/index")]
public partial class Index
{
    /// <summary>
    /// Organization item id
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    /// <summary>
    /// Package id
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// Supplied by an ancestor component; Delete runs the removal through it so progress and
    /// success messages are shown.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }
    [Inject]
    private IconsService Icons { get; set; }
    [Inject]
    private IJSRuntime JS { get; set; }
    [Inject]
    private IExchangeServerDynamicDistributionListsController DynamicDistributionListsController { get; set; }
    [Inject]
    private MenuSingleton Menu { get; set; }

    /// <summary>
    /// Loaded once in InitDefaultsAsync and used only to fill missing query parameters.
    /// </summary>
    private MenuDefaults _menuDefaults;
    /// <summary>
    /// Reloaded after each removal so the deleted list disappears from view.
    /// </summary>
    private ISimpleTable _table;
    private int _totalListCount;

    /// <summary>
    /// These quota fields are written only by BindStats, which runs after each fetch.
    /// </summary>
    private int _quotaUsedValue;
    private int _quotaUsedOthersValue;
    private int _quotaValue;
    /// <summary>
    /// Left unchanged when the allocation is -1, so it keeps its previous value, which is 0 before
    /// any assignment.
    /// </summary>
    private int _quotaAvailable;

    /// <summary>
    /// Method invoked when the component is ready to start
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;
        // The ??= operator keeps any id given in the query string and only fills the ids that are
        // null.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task<DynamicDistributionGroupUi[]> FetchAsync()
    {
        // Without an organization id the table stays empty and no statistics are requested.
        if (!OrgItemId.HasValue)
        {
            return Array.Empty<DynamicDistributionGroupUi>();
        }

        List<DynamicDistributionGroupUi> dynamicDistributionList = await DynamicDistributionListsController.GetDynamicDistributionList(OrgItemId.Value);
        _totalListCount = dynamicDistributionList.Count;
        // Re-renders with the new count before the statistics call finishes.
        StateHasChanged();
        await BindStats(OrgItemId.Value);

        return dynamicDistributionList.ToArray();
    }

    private async Task Delete(DynamicDistributionGroupUi dynamicDistributionGroup)
    {
        if (!OrgItemId.HasValue)
        {
            return;
        }

        // If the user cancels, nothing is queued as a background action.
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<Index>(this, "ConfirmDeleteGroup")))
        {
            return;
        }

        var actionInfo = LocalizationHelper.Localize<Index>(this, "DeleteGroupInfo");
        var successInfo = LocalizationHelper.Localize<Index>(this, "DeleteGroupSuccess");
        // The info and success texts are localized here, before the action is queued.
        await BackgroundActions.RunActionAsync(() => DeleteActionAsync(dynamicDistributionGroup), actionInfo, successInfo);
    }

    private async Task DeleteActionAsync(DynamicDistributionGroupUi dynamicDistributionGroup)
    {
        // Delete has already checked that OrgItemId has a value; the group is removed by name
        // rather than by id.
        await DynamicDistributionListsController.Remove(OrgItemId.Value, dynamicDistributionGroup.Name);
        await _table.Reload();
    }

    private async Task BindStats(int itemId)
    {
        var stats = await DynamicDistributionListsController.GetOrganizationStatisticsByOrganization(itemId);
        _quotaUsedValue = stats.CreatedDynamicDistributionListsCurrentOrganization;
        // Lists created by other organizations are the total minus this organization's; for
        // example, 12 created in all with 5 here gives 7.
        _quotaUsedOthersValue = stats.CreatedDynamicDistributionLists - stats.CreatedDynamicDistributionListsCurrentOrganization;
        _quotaValue = stats.AllocatedDynamicDistributionLists;
        if (stats.AllocatedDynamicDistributionLists != -1)
        {
            // For example, 10 allocated and 7 created in all gives 3 available.
            _quotaAvailable = stats.AllocatedDynamicDistributionLists - stats.CreatedDynamicDistributionLists;
        }
    }

    private string GetEditPage(DynamicDistributionGroupUi dynamicDistributionList)
    {
        // The edit link passes the list's id as a query parameter, along with the current
        // organization and package ids.
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_DynamicDistributionListsEdit,
            queryParams: new()
            {
                { QueryParam.Id, dynamicDistributionList.Id.ToString() }
            },
            orgItemId: OrgItemId,
            packageId: PackageId
        );
    }
}
