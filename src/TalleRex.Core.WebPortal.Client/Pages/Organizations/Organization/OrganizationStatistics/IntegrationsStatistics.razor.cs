/*
 * Loads an organization item's connector licenses when the component initializes, but only if the
 * current user holds view access for one permission. It also supplies two formatting helpers that
 * label each license and describe its seat counts.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public partial class IntegrationsStatistics : ComponentBase
{
    /// <summary>
    /// Stays null when the user lacks the permission. A null value therefore means the licenses
    /// were not loaded, which is different from an empty array.
    /// </summary>
    private ConnectorLicenseUi[]? _licenses;

    [Inject] private AuthStateProvider Auth { get; set; } = null!;
    [Inject] private IConnectorsController ConnectorsProxy { get; set; } = null!;
    [Inject] private IStringLocalizer<Index> Localize { get; set; } = null!;

    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int? UserId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var user = await Auth.GetCurrentUser();
        if (user.HasPermission((PeerPerm)150, RoleAccessTypeUi.View))
        {
            _licenses = await ConnectorsProxy.GetLicenses(OrgItemId);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Falls back to the SKU when the name is empty or matches the SKU ignoring case. For example,
    /// Name "e3" with Sku "E3" gives "Conn: E3".
    /// </summary>
    private static string LicenseLabel(ConnectorLicenseUi license) =>
        string.IsNullOrEmpty(license.Name)
            || string.Equals(license.Name, license.Sku, StringComparison.OrdinalIgnoreCase)
        ? $"{license.ConnectionName}: {license.Sku}"
        : $"{license.ConnectionName}: {license.Name}";

    /// <summary>
    /// A null Total selects the no-total format, which takes only Assigned. Otherwise Assigned,
    /// Total and Available fill placeholders 0, 1 and 2, with a null Available shown as 0.
    /// </summary>
    private string SeatsText(ConnectorLicenseUi license) => license.Total is null
        ? string.Format(Localize["IntegrationSeatsNoTotal"], license.Assigned)
        : string.Format(Localize["IntegrationSeats"], license.Assigned, license.Total.Value, license.Available ?? 0);
}
