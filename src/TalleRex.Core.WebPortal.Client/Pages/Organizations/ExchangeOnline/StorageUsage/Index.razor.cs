/*
 * Code-behind for an authorized page that summarizes allocated Exchange Online storage for an
 * organization item. Initialization first resolves the organization and package ids, taking menu
 * defaults for any the query string left unset. Only then does it fetch the allocated disk space,
 * because that call needs the resolved organization id. The recalculate handler asks the
 * controller to recompute usage while _isRecalculating is set, and GetDetailsUrl links to the
 * breakdown page with the same ids.
 */
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.StorageUsage;

[Route("/organizations/exchange-online/storage-usage/index")]
[Layout(typeof(MainLayout))]
[Authorize]
public partial class Index : ComponentBase
{
    [Inject]
    IconsService Icons { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Index> Loc { get; set; } = null!;

    [Inject]
    IJSRuntime JS { get; set; } = null!;

    [Inject]
    IExchangeOnlineStorageSpaceController ExchangeOnlineStorageSpaceController { get; set; } = null!;

    [Inject]
    MenuSingleton Menu { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int? OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    private MenuDefaults _menuDefaults = null!;
    private long _allocatedDiskSpace;
    private bool _allocatedDiskSpaceLoaded;
    private bool _isRecalculating;

    protected override async Task OnInitializedAsync()
    {
        await InitDefaultsAsync();
        await FetchAllocatedSpace();

        await base.OnInitializedAsync();
    }

    private async Task FetchAllocatedSpace()
    {
        // The cast throws InvalidOperationException if neither the query nor the menu defaults
        // supplied an organization id.
        var space = await ExchangeOnlineStorageSpaceController.GetAllocatedDiskSpace((int)OrgItemId);

        _allocatedDiskSpace = space;
        // A separate flag lets a real allocation of zero be told apart from a value that has not
        // loaded yet.
        _allocatedDiskSpaceLoaded = true;
    }

    private async Task InitDefaultsAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        OrgItemId ??= _menuDefaults.OrgId;
        PackageId ??= _menuDefaults.PackageId;
    }

    private async Task OnRecalculateClick()
    {
        _isRecalculating = true;

        await ExchangeOnlineStorageSpaceController.Recalculate((int)OrgItemId);

        // The flag covers only the awaited request; allocated space is not fetched again here, so
        // _allocatedDiskSpace keeps its earlier value.
        _isRecalculating = false;
    }

    private string GetDetailsUrl()
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoStorageUsageDetails, packageId: PackageId, orgItemId: OrgItemId);
    }
}
