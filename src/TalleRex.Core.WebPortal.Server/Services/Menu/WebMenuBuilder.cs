/*
 * Builds the Web section of the portal menu for a selected hosting package. Build asks
 * GetMenuItems for entries, which loads the package context through PackageContextService. An
 * entry is added for each feature group or quota the package has, and AddMenuItemIfAllowed from
 * MenuBuilderBase filters each entry by the current user's permissions. Build wraps the surviving
 * entries in one Web menu item, or returns null when none remain.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.EnterpriseServer.Base.Users.UserSettings;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

public class WebMenuBuilder : MenuBuilderBase, IScopedService
{
    private readonly PackageContextService _packageContextService;

    public WebMenuBuilder(IStringLocalizer<WebMenuBuilder> loc, PeerRoleService peerRoleService,
        IHttpContextAccessor httpContextAccessors, IProxyProvider proxyProvider, PackageContextService packageContextService)
        : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _packageContextService = packageContextService;
    }

    /// <summary>
    /// Returns an empty list when there is no package id or the selected user is a peer. The
    /// package context is loaded before the peer check, so a peer still triggers that lookup.
    /// </summary>
    private async Task<List<MenuItem>> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
    {
        var result = new List<MenuItem>();
        if (!packageId.HasValue)
        {
            return result;
        }

        var packageContext = await _packageContextService.GetCachedPackageContext(packageId.Value, true);
        if (selectedUser.IsPeer)
        {
            return result;
        }

        // Entries follow a fixed order: websites and IP addresses, FTP, SharePoint, shared SSL,
        // statistics, then file manager, and every leaf entry uses the Disks2 icon.
        if (PackageContextHelper.HasGroup(packageContext, "Web"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Control.SpaceWebSites_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
            await AddMenuItemIfAllowed(result, currentUser, Control.SpaceWebIPAddresses_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
        }
        if (PackageContextHelper.HasGroup(packageContext, "FTP"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Control.SpaceFtpAccounts_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
        }

        // SharePoint entries go into a nested submenu, added only if at least one of its two
        // children passes the permission check, so no empty heading appears.
        if (PackageContextHelper.HasGroup(packageContext, "SharePoint"))
        {
            var sharePoint = new MenuItem { Title = Loc["SpaceSharePoint"], Items = new() };
            await AddMenuItemIfAllowed(sharePoint.Items, currentUser, Control.SpaceSharePointSites_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
            await AddMenuItemIfAllowed(sharePoint.Items, currentUser, Control.SpaceSharePointUsers_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
            if (sharePoint.Items.Count > 0)
            {
                result.Add(sharePoint);
            }
        }

        // Shared SSL, like the file manager below, needs both the OS group and a specific quota;
        // the group alone is not enough.
        if (PackageContextHelper.HasGroup(packageContext, "OS") &&
           PackageContextHelper.HasQuota(packageContext, "Web.SharedSSL"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Control.SpaceSharedSSL_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
        }
        if (PackageContextHelper.HasGroup(packageContext, "Statistics"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Control.SpaceAdvancedStatistics_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
        }
        if (PackageContextHelper.HasGroup(packageContext, "OS") &&
           PackageContextHelper.HasQuota(packageContext, "OS.FileManager"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Control.SpaceFileManager_Index,
                selectedUser.UserId, packageId, null, HomeIconType.Disks2);
        }

        return result;
    }

    /// <summary>
    /// currentUser decides permissions, while selectedUser supplies the user id the entries act on
    /// and the peer check.
    /// </summary>
    public async Task<MenuItem> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
    {
        var menu = await GetMenuItems(currentUser, selectedUser, packageId);
        // A null result lets the caller leave the Web section out entirely instead of showing an
        // empty heading.
        if (menu.Count <= 0)
        {
            return null;
        }
        return new MenuItem
        {
            Key = MenuItemKey.Web,
            Title = Loc["Web"],
            Icon = Dto.Common.IconUi.Globe5,
            Items = menu
        };

    }
}
