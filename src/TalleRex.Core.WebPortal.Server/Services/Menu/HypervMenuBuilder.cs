/*
 * Builds the HyperV menu section for a selected user and optional package from the cached package
 * context, its quotas, the virtualization server's network state and package service settings.
 * Each child goes through the base permission check. Build wraps the children in one parent item,
 * and the network items depend on the VPS index item having been added.
 */
using System.Collections.Specialized;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

public class HypervMenuBuilder:MenuBuilderBase,IScopedService
{
    private readonly PackageContextService _packageContextService;
    private readonly AuthorizedUserProvider _authorizedUser;

    public HypervMenuBuilder(
        IStringLocalizer<HypervMenuBuilder> loc,
        PeerRoleService peerRoleService, 
        IHttpContextAccessor httpContextAccessors,
        IProxyProvider proxyProvider, 
        PackageContextService packageContextService, 
        AuthorizedUserProvider authorizedUser) : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _packageContextService = packageContextService;
        _authorizedUser = authorizedUser;
    }

    /// <summary>
    /// Returns an empty list for administrator or reseller selected users, when no package id is
    /// given, or when the package context lacks the VPS group.
    /// </summary>
    private async Task<List<MenuItem>> GetMenuItems(  UserInfo currentUser,ITinyUser selectedUser,int? packageId)
    {
        var result = new List<MenuItem>();
        if (selectedUser.Role == UserRole.Administrator || selectedUser.Role == UserRole.Reseller)
        {
            return result;
        }

        // A null package id leaves cntx null, so the VPS block is skipped and the uses of cntx
        // inside it never see null.
        var cntx=packageId.HasValue? await _packageContextService.GetCachedPackageContext(packageId.Value, true):null;
       
        if (cntx!=null && cntx.HasGroup("VPS"))
        {
            var canVpsIndex =await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVPS2016_Index, selectedUser.UserId, packageId);

            // When the index item was added and virtual networking is off, the external,
            // management and private network items are weighed. Otherwise, including when the
            // index item was denied, the virtual network item is added instead if the package has
            // the NumberOfVirtualNetworks quota.
            if (canVpsIndex &&
                !await ProxyProvider.VirtualizationServer.IsVirtualNetworkEnabledAsync(packageId ?? 0))
            {
                var effectiveUser = await _authorizedUser.GetEffectiveUserOrNull();


                // Without an effective user, the whole build fails here rather than returning a
                // partial menu.
                if (effectiveUser == null) throw new UnauthorizedAccessException();
                // Lazy, so the settings are fetched at most once, and only after a quota check
                // passes, since each condition short-circuits first. A missing StringDictionary
                // key reads as null.
                var serviceSettings = new Lazy<Task<StringDictionary>>(async () =>
                {
                    var settings = await ProxyProvider.VirtualizationServer.GetServiceSettingsByPackageIdAsync( cntx.Package?.PackageId??0);
                    return settings.ToStringDictionary();
                });
                //case VPS_ITEM_VDC_EXTERNAL_NETWORK:
                if (cntx.HasQuota("VPS2016.ExternalNetworkEnabled")
                    && !string.IsNullOrEmpty((await serviceSettings.Value)["ExternalNetworkId"])
                    || effectiveUser.Role == UserRole.Administrator && packageId == 1)
                {
                    // Because && binds tighter than ||, this item is added when the external
                    // network quota and ExternalNetworkId are both present, or when the effective
                    // user is an administrator on package 1, whatever the quota and settings.
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVPS2016_VdcExternalNetwork, selectedUser.UserId, packageId);
                }
                //case VPS_ITEM_VDC_MANAGEMENT_NETWORK:
                if (effectiveUser.Role == UserRole.Administrator
                    && cntx.HasQuota("VPS2016.ManagementNetworkEnabled") &&
                    !string.IsNullOrEmpty((await serviceSettings.Value)["ManagementNetworkId"]))
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVPS2016_VdcManagementNetwork, selectedUser.UserId, packageId);
                }
                //case VPS_ITEM_VDC_PRIVATE_NETWORK:
                if (cntx.HasQuota("VPS2016.PrivateNetworkEnabled")
                    && !string.IsNullOrEmpty((await serviceSettings.Value)["PrivateIPAddress"]))
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVPS2016_VdcPrivateNetwork, selectedUser.UserId, packageId);
                }
            }
            else if (cntx.HasQuota("VPS2016.NumberOfVirtualNetworks"))
            {
                //case VPS_ITEM_VDC_VIRTUAL_NETWORK:
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVPS2016_VdcVirtualNetwork, selectedUser.UserId, packageId);

            }

            //case VPS_ITEM_AUDIT_LOG
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVPS2016_VdcAuditLog, selectedUser.UserId, packageId);
        }
        return result;
    }

    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser,int? packageId)
    {

        var items =await GetMenuItems(currentUser,selectedUser,packageId);
        // Returns null rather than an empty HyperV parent when no child passed its checks.
        if (items?.Count > 0)
        {
            return new MenuItem
            {
                Key = MenuItemKey.HyperV,
                Title = Loc["HyperV"],
                Icon = IconUi.Windows,
                Items = items
            };
        }
        return null;
    }

}
