/*
 * Routed, authorized Blazor page that takes an organization, package and optional user id from the
 * query string, loads that organization's statistics and decides which statistic sections to show.
 * On initialization it fetches the organization first, then reads the package context, user info
 * and a quota check to set the show/hide flags. It renders once, then loads the statistics model.
 * If any step throws, the steps after it never run, so their fields keep their defaults.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/organization-statistics/index")]
public partial class Index : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Nullable and passed unchanged to GetUserInfo, so a missing userId query value reaches that
    /// call as null.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Remains null until SetModelAsync finishes, and stays null if any earlier initialization step
    /// throws.
    /// </summary>
    private OrganizationStatisticsUi Model;
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IPackageQuotasController PackageQuotasProxy { get; set; }
    [Inject] private IUsersController UsersProxy { get; set; }
    [Inject] private IPackageController PackageProxy { get; set; }
    [Inject] private IOrganizationSharedController Proxy { get; set; }
    [Inject] private IStringLocalizer<Index> Localize { get; set; }
    private OrgUi Org;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await SetOrganizationAsync();
            await ShowSectionsAsync();
            // Renders with Org and the section flags already set but Model still null, so the page
            // can lay out its sections before the statistics arrive.
            StateHasChanged();
            await SetModelAsync();
        }
        catch (Exception exc)
        {
            // The error is only shown as a toast, and the base initialization after the catch
            // still runs.
            await ErrorHelper.ToastError(JS, exc);
        }

        await base.OnInitializedAsync();
    }
    
    #region Sections
    private async Task ShowSectionsAsync()
    {
        var packageContext = await PackageProxy.GetPackageContext(PackageId);
        var user = await UsersProxy.GetUserInfo(UserId);
        var hasQuotaLinksEnabled = await PackageQuotasProxy.PackageHasQuota(PackageId, QuotaUi.QUOTA_LINKS_ENABLED);
        // True only when the user exists, has the Guest role and the package has
        // QUOTA_LINKS_ENABLED. For example, a guest on a package with that quota gives true, while
        // a null user or a non-guest gives false.
        hideItems = user is { Role: UserRoleUi.Guest } && hasQuotaLinksEnabled;

        // Each flag is true only when the package context's Groups contains that resource group.
        showExchangeStats = packageContext.Groups.Contains(ResourceGroupsUi.Exchange);
        showSharepointServerStats = packageContext.Groups.Contains(ResourceGroupsUi.SharepointServer);
        showSharepointEnterpriseServerStats = packageContext.Groups.Contains(ResourceGroupsUi.SharepointEnterpriseServer);
        showCloudFoldersStats = packageContext.Groups.Contains(ResourceGroupsUi.CynedexCloudFolders);
        showServiceLevelsStats = packageContext.Groups.Contains(ResourceGroupsUi.ServiceLevels);
        showRdsStats = packageContext.Groups.Contains(ResourceGroupsUi.RDS);
        showOfficeOnlineStats = packageContext.Groups.Contains(ResourceGroupsUi.OfficeOnline);
    }
    #endregion

    private async Task SetOrganizationAsync()
    {
        Org = await Proxy.GetOrgByItemId(OrgItemId);
    }
    
    private async Task SetModelAsync()
    {
        Model = await Proxy.GetOrganizationStatisticsByOrganization(OrgItemId);
    }

    #region booleans Show/Not
    private bool showExchangeStats;
    private bool showSharepointServerStats;
    private bool showSharepointEnterpriseServerStats;
    private bool showCloudFoldersStats;
    private bool showServiceLevelsStats;
    private bool showRdsStats;
    private bool showOfficeOnlineStats;
    /// <summary>
    /// Starts true, so items stay hidden if any of the three lookups in ShowSectionsAsync throws
    /// before this flag is recomputed.
    /// </summary>
    private bool hideItems = true;
    
    #endregion

}
