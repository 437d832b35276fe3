/*
 * Builds the optional "Dashboards" group of the portal menu from the roles of the signed-in user
 * and the user being viewed. GetMenuItems gathers report entries through the base class's
 * AddMenuItemIfAllowed, in fixed order, and some entries depend on remote lookups: Microsoft
 * Online services, the latest device backup report date, and the supported provider names. Build
 * wraps a non-empty list in one parent item. Otherwise it returns null, so the whole group can be
 * left out.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Services;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

public class DashboardsMenuBuilder : MenuBuilderBase, IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public DashboardsMenuBuilder(IStringLocalizer<DashboardsMenuBuilder> loc, PeerRoleService peerRoleService, IHttpContextAccessor httpContextAccessors, IProxyProvider proxyProvider)
        : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    /// <summary>
    /// Checks the current user's role first and the selected user's role second. The first block
    /// picks the customer or index variant of the disk space, bandwidth, Windows Update and Dex
    /// reports. The later blocks add tenant-wide reports only for administrators and resellers.
    /// </summary>
    private async Task<List<MenuItem>?> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId, int? orgId, string[]? supportedProviders)
    {
        var result = new List<MenuItem>();

        // Matches by substring, ignoring case, so "cloudfolders" also matches a provider string
        // such as "CloudFolders2". The array is dereferenced only when this helper is called, and
        // that happens in the final block.
        bool AnyProvider(string providerName) => supportedProviders!.Any(p => p.Contains(providerName, StringComparison.InvariantCultureIgnoreCase));

        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User"))
        {
            // The selected user's role decides how the reports are scoped. Administrator and
            // reseller targets get the index pages bound to their user id and package but to no
            // organization.
            switch (selectedUser.Role)
            {
                case UserRole.Administrator or UserRole.Reseller:
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DiskspaceReport_Index, selectedUser.UserId, packageId, null, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.BandwidthReport_Index, selectedUser.UserId, packageId, null, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.WindowsUpdateDashboard_Index, selectedUser.UserId, packageId, null, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DexDashboard_Index, selectedUser.UserId, packageId, null, HomeIconType.Standard);
                    break;
                // Customer targets get the customer report pages with the organization id passed
                // through. The Windows Update and Dex dashboards need an organization, so with a
                // null orgId only the two reports are offered.
                case UserRole.User:
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DiskspaceReport_Customer, selectedUser.UserId, packageId, orgId, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.BandwidthReport_Customer, selectedUser.UserId, packageId, orgId, HomeIconType.Standard);
                    if (orgId != null)
                    {
                        await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceExchangeServer_WindowsUpdateDashboard, selectedUser.UserId, packageId, orgId, HomeIconType.Standard);
                        await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceExchangeServer_DexDashboard, selectedUser.UserId, packageId, orgId, HomeIconType.Standard);
                    }
                    break;
                // Any other role gets the index pages with no user, package or organization, so
                // the links are not tied to the selected user.
                default:
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DiskspaceReport_Index, null, null, null, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.BandwidthReport_Index, null, null, null, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.WindowsUpdateDashboard_Index, null, null, null, HomeIconType.Standard);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DexDashboard_Index, null, null, null, HomeIconType.Standard);
                    break;
            }
        }

        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller"))
        {
            // The lookup runs for the current user's id. The Azure and risky users reports appear
            // only when it returns at least one service, so an empty array hides both.
            var msolServices = await _proxyProvider.MicrosoftOnline.GetAllMsolServicesAsync(currentUser.UserId);
            if (msolServices.Length != 0)
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.AzureReport_Index, null, null, null, HomeIconType.Standard);
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.RiskyUsersReport_Index, null, null, null, HomeIconType.Standard);
            }
        }

        // The && chain short-circuits, so the permission check and the remote backup-date request
        // run only for administrators and resellers. The Veeam report appears only when a latest
        // device backup report date exists.
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller") && await this.PeerRoleService.HasPerm(currentUser, PeerPerm.Servers, RoleAccessTypeUi.View)
            && (await ProxyProvider.WindowsAgent.GetLatestDeviceBackupReportDateAsync() != null))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.VeeamBackupReport_Index, null, null, null, HomeIconType.Standard);
        }

        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.AzureBackupReport_Index, null, null, null, HomeIconType.Standard);
            // This nested check narrows the outer role list, so resellers get the Azure backup
            // report but not the balance report.
            if (UserInfoHelper.HasRole(currentUser, "Administrator"))
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.BalanceReport_Index, null, null, null, HomeIconType.Standard);
            if (AnyProvider("cloudfolders"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.CloudFoldersDashboard_Index, null, null, null, HomeIconType.Standard);
            }
        }

        return result;
    }

    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId, int? orgId, string[]? supportedProviders)
    {
        var menuItems = await GetMenuItems(currentUser, selectedUser, packageId, orgId, supportedProviders);
        // The null-conditional comparison is false for both a null list and an empty one. A user
        // with no permitted dashboards therefore gets null here and no empty parent item.
        if (menuItems?.Count > 0)
        {
            return new MenuItem
            {
                Key = MenuItemKey.Dashboards,
                Title = Loc["Dashboards"],
                Icon = IconUi.PieChart,
                Items = menuItems,
                HomeIcon = default
            };
        }

        return null;
    }
}
