/*
 * Lists the dynamic distribution groups of one organization and lets the user delete a group or
 * open it for editing. On initialization, orgItemId and packageId values missing from the query
 * string are filled from the menu defaults. FetchAsync supplies the table rows and records their
 * count. Delete asks for confirmation, then hands removal to BackgroundActions; the action removes
 * the group by name and reloads the table through _table. GetEditPage builds each group's edit
 * link from the package, the organization and the group's Id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList;

[Route("/organizations/exchange-online/dynamic-distribution-list/index")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// Menu defaults loaded once during initialization; they supply the fallback organization and
    /// package.
    /// </summary>
    private MenuDefaults? _menuDefaults;

    /// <summary>
    /// Table reference that DeleteActionAsync dereferences with !, so it must be assigned before
    /// any delete action runs.
    /// </summary>
    private ISimpleTable? _table;

    /// <summary>
    /// Group count from the last fetch; stays 0 while no organization is set, because FetchAsync
    /// returns early.
    /// </summary>
    private int _totalListCount = 0;

    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }
    [Inject] private IconsService Icons { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IExchangeOnlineDynamicDistributionListsController DynamicDistributionListsController { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
    }

    private async Task InitDefaultsAsync()
    {
        // Awaited before the fallbacks below, which read OrgId and PackageId from the result.
        _menuDefaults = await Menu.Defaults.Value;

        // A query value always wins and the default only fills a missing one, e.g. ?orgItemId=5
        // keeps 5 whatever the default OrgId is.
        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task<ExchangeOnlineDynamicDistributionGroupUi[]> FetchAsync()
    {
        // Cannot fetch data when the organization is not set
        if (OrgItemId == null)
        {
            // Returns an empty array rather than null, so the table just shows no rows.
            return Array.Empty<ExchangeOnlineDynamicDistributionGroupUi>();
        }

        var accounts = await DynamicDistributionListsController.GetDynamicDistributionList(OrgItemId.Value);
        // Taken from the returned list and shown once StateHasChanged re-renders the page.
        _totalListCount = accounts.Count;
        StateHasChanged();

        return accounts.ToArray();
    }

    private async Task Delete(ExchangeOnlineDynamicDistributionGroupUi dynamicDistributionGroup)
    {
        // Cannot delete when the organization is not set
        if (OrgItemId == null)
        {
            // Returns without confirming or notifying anything.
            return;
        }

        // Confirm
        if (await JsHelper.Confirm(JS, LocalizationHelper.Localize(this, "ConfirmDeleteGroup")) is false) { return; }

        // Both messages are localized up front and passed to BackgroundActions, which shows them
        // when the action starts and when it succeeds.
        var infoText = LocalizationHelper.Localize(this, "DeleteGroupInfo");
        var successText = LocalizationHelper.Localize(this, "DeleteGroupSuccess");
        // The lambda captures the chosen group, so DeleteActionAsync receives it whenever
        // BackgroundActions runs the action.
        await BackgroundActions.RunActionAsync(
            () => { return DeleteActionAsync(dynamicDistributionGroup); }
            , initMessage: infoText
            , successMessage: successText);
    }

    private async Task DeleteActionAsync(ExchangeOnlineDynamicDistributionGroupUi dynamicDistributionGroup)
    {
        // The non-null assertion relies on Delete having returned early when OrgItemId was null;
        // the group is removed by Name, not by Id.
        await DynamicDistributionListsController.Remove(OrgItemId!.Value, dynamicDistributionGroup.Name);

        // Reload table
        await _table!.Reload();
    }

    private string GetEditPage(ExchangeOnlineDynamicDistributionGroupUi dynamicDistributionList)
    {
        var control = Consts.Control.SpaceExchangeServer_EoDynamicDistributionListsEdit;
        var packageId = PackageId;
        var orgItemId = OrgItemId;
        // The group's Id goes into the Id query parameter as text, e.g. Id 42 becomes "42".
        QueryParams queryParams = new QueryParams()
        {
            { QueryParam.Id, dynamicDistributionList.Id.ToString()},
        };
        // Package and organization are passed even when they are null, which happens when neither
        // the query nor the menu defaults supplied a value.
        return UrlInfo.BuildUrl(control, packageId: packageId, orgItemId: orgItemId, queryParams: queryParams);
    }
}
