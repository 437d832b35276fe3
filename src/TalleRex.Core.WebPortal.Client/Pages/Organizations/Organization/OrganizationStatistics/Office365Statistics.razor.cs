/*
 * Holds the inputs for an Office 365 statistics section: package, organization item, an optional
 * user, a statistics model and a localizer. It loads nothing itself, so the parent must supply
 * Model.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

public partial class Office365Statistics : ComponentBase
{
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int? UserId { get; set; }
    [Parameter] public OrganizationStatisticsUi Model { get; set; } = null!;

    [Inject] private IStringLocalizer<Index> Localize { get; set; } = null!;
}
