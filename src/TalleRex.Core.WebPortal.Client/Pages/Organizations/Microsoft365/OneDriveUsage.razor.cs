/*
 * Page component that, on initialization, asks the injected organization controller for OneDrive
 * records for the organization item named by the orgItemId query value. It sums them into three
 * private totals: the number of records, their current storage in MB and their item counts. The
 * totals are computed only in OnInitializedAsync, and nothing here recomputes them afterwards.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365;

[Authorize]
[Route("/organizations/microsoft-365/onedrive-usage")]
[Layout(typeof(MainLayout))]
public partial class OneDriveUsage : ComponentBase
{
    [Inject]
    protected IOrganizationSharedController OrganizationSharedController { get; set; } = default!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int ItemId { get; set; }

    #region Data
    private O365OneDriveInfoFilter _filter = new O365OneDriveInfoFilter();
    private int _totalOneDrives;
    private int _totalItemsNumber;
    private double _totalOneDrivesSizeMB;
    private const int MaxCalculatedItemsNumber = 1000;
    #endregion


    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // ItemId stays 0 when the orgItemId query value is absent, and that 0 is sent in the
        // filter as is.
        _filter.ItemId = ItemId;
        _filter.OrganizationLocationId = -1;
        // An empty result leaves all three totals at zero; each returned record adds one to the
        // count.
        foreach (var oneDriveInfo in await OrganizationSharedController.GetO365OneDriveInfo(_filter))
        {
            _totalOneDrives++;
            _totalOneDrivesSizeMB += oneDriveInfo.StorageUsageCurrentMB;
            _totalItemsNumber += oneDriveInfo.ItemsNumber;
        }
    }

    #endregion

}
