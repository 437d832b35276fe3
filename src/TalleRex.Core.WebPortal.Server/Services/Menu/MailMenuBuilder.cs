/*
 * Builds the mail menu group for a hosting space from that space's cached package context and the
 * current user's permissions. GetMenuItems loads the context only when a package id is given, adds
 * an item for each mail feature whose quota the space has, and tries the domains item last without
 * a quota check. Every item passes through the base class's AddMenuItemIfAllowed, which can drop
 * it for lack of read permission. Build wraps a non-empty list in a titled group and returns null
 * otherwise.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

/// <summary>
/// Builds the mail menu group; items appear only for non-administrator users on a space that has
/// the Mail group.
/// </summary>
public class MailMenuBuilder:MenuBuilderBase,IScopedService
{
    /// <summary>
    /// Supplies the package context whose groups and quotas decide which mail items are offered.
    /// </summary>
    private readonly PackageContextService _packageContextService;
    public MailMenuBuilder(
        IStringLocalizer<MailMenuBuilder> loc, 
        PeerRoleService peerRoleService,
        IHttpContextAccessor httpContextAccessors, 
        IProxyProvider proxyProvider, 
        PackageContextService packageContextService) : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _packageContextService = packageContextService;
    }

    private async Task<List<MenuItem>> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser,int? packageId)
    {
        var result = new List<MenuItem>();
        // Only the administrator role is excluded below, so resellers can still get mail items
        // when the space has the Mail group.
        var cntx = packageId.HasValue ? await _packageContextService.GetCachedPackageContext(packageId.Value, true) : null;

        // A null context (no package id) and an administrator both yield an empty list, so Build
        // returns null.
        if (cntx != null && selectedUser.Role != UserRole.Administrator && cntx.HasGroup("Mail"))
        {
            // mail accounts
            if (cntx.HasQuota("Mail.Accounts"))
            {
                 // The returned bool is ignored here because no later mail item depends on whether
                 // this one was added.
                 await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMailAccounts_Index, selectedUser.UserId,packageId);
            }

            // mail aliases
            if (cntx.HasQuota("Mail.Forwardings"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMailForwardings_Index, selectedUser.UserId, packageId);
            }

            // mail distribution lists
            if (cntx.HasQuota("Mail.Groups"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMailGroups_Index, selectedUser.UserId, packageId);

            }

            // mail lists
            if (cntx.HasQuota("Mail.Lists"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMailLists_Index, selectedUser.UserId, packageId);
            }
            // domains
            await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMailDomains_Index, selectedUser.UserId, packageId);
        }
        return result;
    }

    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser,int? packageId)
    {
        // GetMenuItems always returns a list, possibly empty, so Count can be read without a null
        // check.
        var items = await GetMenuItems(currentUser,selectedUser,packageId);
            // An empty list means no group is shown at all.
            if (items.Count > 0)
            {
                // Items keep the order they were added, so accounts come first and domains last.
                return new MenuItem
                {
                    Key = MenuItemKey.Mail,
                    Title = Loc["SpaceMail"],
                    Icon = IconUi.Mail,
                    Items = items
                };
            }
        return null;
    }
}
