/*
 * Organization statistics component that receives its data as parameters. On initialization it
 * asks the package quotas service whether the package has the Exchange security-groups quota and
 * stores the answer in a flag.
 */
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public partial class OrganizationStatistics : ComponentBase
{
    /// <summary>
    /// Remains false until the quota check finishes, so any content that depends on it stays hidden
    /// during the first render.
    /// </summary>
    private bool showSecurGroupStats;

    [Inject] private IPackageQuotasController PackageQuotasProxy { get; set; } = null!;
    [Inject] private IStringLocalizer<Index> Localize { get; set; } = null!;

    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int? UserId { get; set; }
    [Parameter] public OrganizationStatisticsUi Model { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // Reads PackageId, so the parameter must be set before initialization. Later changes to
        // PackageId do not rerun this check.
        showSecurGroupStats = await PackageQuotasProxy.PackageHasQuota(PackageId, QuotaUi.SpaceExchangeServer_SecurityGroups);

        await base.OnInitializedAsync();
    }
}
