/*
 * Builds the optional "Documentation" menu group. The documentation feature flags are fetched for
 * the effective user, and the selected package's cached context is loaded. Each entry is then
 * offered only when the current and selected users' roles allow it, the matching flag is on, and
 * the package has the matching Documentation quota. Privileged access management is the exception
 * and needs only roles. Build returns null when no entry was added.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Services;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

public class DocumentationMenuBuilder : MenuBuilderBase, IScopedService
{
    private readonly PackageContextService _packageContextService;

    public DocumentationMenuBuilder(IStringLocalizer<DocumentationMenuBuilder> loc, PeerRoleService peerRoleService,
        IHttpContextAccessor httpContextAccessors, IProxyProvider proxyProvider, PackageContextService packageContextService)
        : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _packageContextService = packageContextService;
    }

    private async Task<List<MenuItem>?> GetDocumentationMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
    {
        var result = new List<MenuItem>();
        
        // The flags are read for UserInfoHelper.EffectiveUserId(currentUser) rather than for the
        // selected user, so switching the viewed user does not change which features are enabled.
        var enabled = await ProxyProvider.Documents.DocumentationEnabledAsync(UserInfoHelper.EffectiveUserId(currentUser));

        var context = packageId == null ? null : await _packageContextService.GetCachedPackageContext(packageId.Value);
        // With no package id, or no cached context, every entry is skipped, including privileged
        // access management, which checks no quota. Build then returns null.
        if (context == null)
        {
            return result;
        }

        // Unlike the other entries, assets require the selected user to be a reseller or user, so
        // an administrator target never sees them. Like the next five entries, it passes no
        // package or organization to the link.
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "Reseller,User")
                                                                                       && enabled.Assets
                                                                                       && PackageContextHelper.HasQuota(context,
                                                                                           "Documentation.Assets"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationAssetManager_AssetIndex, selectedUser.UserId,
                null, null, HomeIconType.Standard);
        }
        // Documents, notes, photos, passwords and certificates follow the same three-part test:
        // roles, the feature flag from the call above, and a Documentation quota in the package
        // context.
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") &&
            UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User") && enabled.Documents
            && PackageContextHelper.HasQuota(context, "Documentation.Documents"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationDocuments_Index, selectedUser.UserId,
                null, null, HomeIconType.Standard);
        }
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") &&
            UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User") && enabled.Notes
            && PackageContextHelper.HasQuota(context, "Documentation.Notes"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationNotes_Index, selectedUser.UserId, null, null,
                HomeIconType.Standard);
        }
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") &&
            UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User") && enabled.PhotoGallery
            && PackageContextHelper.HasQuota(context, "Documentation.Photos"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationPhotoGallery_Index, selectedUser.UserId,
                null, null, HomeIconType.Standard);
        }
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") &&
            UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User") && enabled.Passwords
            && PackageContextHelper.HasQuota(context, "Documentation.Passwords"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationPasswords_Index, selectedUser.UserId, null, null,
                HomeIconType.Standard);
        }
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") &&
            UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User") && enabled.Certificates
            && PackageContextHelper.HasQuota(context, "Documentation.Certificates"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationCertificates_Index, selectedUser.UserId, null, null,
                HomeIconType.Standard);
        }
        // This entry depends only on the two role checks. It uses the shorter AddMenuItemIfAllowed
        // call with just the selected user id and shows for customer targets even when every
        // feature flag is off.
        if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "User"))
        {
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.DocumentationPrivilegedAccessManagement_Index,
                selectedUser.UserId);
        }

        return result;
    }

    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
    {
        var menuItems = await GetDocumentationMenuItems(currentUser, selectedUser, packageId);
        // The list is never null, so an empty one means no documentation features apply and the
        // group is omitted.
        if (menuItems.Count > 0)
        {
            return new MenuItem
            {
                Key = MenuItemKey.Documentation,
                Title = Loc["Documentation"],
                Icon = IconUi.ClipboardList,
                Items = menuItems
            };
        }

        return null;
    }
}
