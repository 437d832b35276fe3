/*
 * Code-behind for an authorized page listing comments on unallocated IP addresses across
 * locations, scoped by organization item and package ids taken from the query string. On
 * initialization it asks the system settings controller whether the IP geolocation API is enabled
 * and caches the answer. It builds links to a comment's edit page and back to the locations IP
 * address list, and both links carry the same package and organization item ids.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.UnallocatedIpsComments;

[Authorize]
[Route("/organizations/organization/all-locations-unallocated-ips-comments")]
[Layout(typeof(MainLayout))]
public partial class Index
{
    private const string EmptyValue = "—";

    /// <summary>
    /// Stays false until the settings call in OnInitializedAsync returns, so anything rendered
    /// before then sees geolocation as disabled.
    /// </summary>
    private bool _apiGeolocationEnabled;

    [Inject] public TalleRex.Core.WebPortal.Client.Services.IconsService IconsService { get; set; } = default!;
    [Inject] public ILocationIpAddressesController LocationIpAddressesController { get; set; } = default!;
    [Inject] public ISystemSettingsController SystemSettingsController { get; set; } = default!;
    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Bound from the query string; when the parameter is absent the int keeps its default of 0,
    /// which then flows into the filter and every built URL.
    /// </summary>
    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter]
    public int OrgItemId { get; set; }

    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// A fresh filter is built on each read, so it always reflects the current query values rather
    /// than those seen at first render.
    /// </summary>
    private UnallocatedIPAddressCommentsFilter Filter => new()
    {
        OrgItemId = OrgItemId,
        PackageId = PackageId
    };

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        _apiGeolocationEnabled = await SystemSettingsController.CheckIfIpGeolocationApiEnabled();
    }

    /* Build Edit URL: id + IP pre query string. */
    private string BuildDetailsUrl(int id, string externalIp)
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsUnallocatedIpEditComment, null, PackageId, OrgItemId, new QueryParams
        {
            { QueryParam.Id, id.ToString() },
            { QueryParam.SpaceExchangeServer_AllLocationsUnallocatedIpsComments_AddressValue, externalIp }
        });
    }

    private void BackToLocationsIpAddresses()
    {
        // forceLoad false keeps this a client-side navigation instead of reloading the whole app
        // from the server.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsIpAddresses, null, PackageId, OrgItemId), forceLoad: false);
    }
}
