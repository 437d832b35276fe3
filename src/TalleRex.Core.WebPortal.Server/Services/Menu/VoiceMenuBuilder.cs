/*
 * Builds the Voice top-level menu, which holds only the PBX tenants entry and only within a
 * package context. GetMenuItems loads the cached context for the given package id and checks the
 * selected user's role, the PBX group and the PBX.Tenants quota. Build wraps the result in a Voice
 * node, or returns null when the list is empty.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Services.Menu
{
    public class VoiceMenuBuilder : MenuBuilderBase, IScopedService
    {
        private readonly PackageContextService _packageContextService;

        public VoiceMenuBuilder(IStringLocalizer<VoiceMenuBuilder> loc, PeerRoleService peerRoleService, IHttpContextAccessor httpContextAccessors, IProxyProvider proxyProvider, PackageContextService packageContextService)
            : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
        {
            _packageContextService = packageContextService;
        }

        private async Task<List<MenuItem>> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
        {
            List<MenuItem> result = new List<MenuItem>();

            // Without a package id no context is fetched, which leaves the menu empty.
            var pkgCtx = packageId.HasValue ? await _packageContextService.GetCachedPackageContext(packageId.Value) : null;
            // A selected user with the User role never gets the entry, even when the package has
            // PBX.
            if (pkgCtx != null && selectedUser.Role != UserRole.User)
            {
                // Requires both the PBX group and the tenants quota; a package with only one of
                // them shows nothing.
                if (pkgCtx.HasGroup("PBX") && pkgCtx.HasQuota("PBX.Tenants"))
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceVoicePbxTenants_Index, selectedUser.UserId, packageId);
            }

            return result;
        }

        /// <summary>
        /// Returns null rather than an empty Voice node, so callers can omit the menu.
        /// </summary>
        public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
        {
            var menu = await GetMenuItems(currentUser, selectedUser, packageId);
            if (menu.Count > 0)
            {
                return new()
                {
                    Key = MenuItemKey.Voice,
                    Title = Loc["SpaceVoice"],
                    Icon = IconUi.Phone,
                    Items = menu,
                };
            }

            return null;
        }
    }
}
