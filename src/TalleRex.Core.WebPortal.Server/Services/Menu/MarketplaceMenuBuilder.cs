/*
 * Builds the single Marketplace menu item, which links to the subscriptions purchase page for the
 * selected user, or returns null when any gate fails.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

public class MarketplaceMenuBuilder:MenuBuilderBase,IScopedService
{
    public MarketplaceMenuBuilder(IStringLocalizer<MarketplaceMenuBuilder> loc,
        PeerRoleService peerRoleService, 
        IHttpContextAccessor httpContextAccessors, IProxyProvider proxyProvider) : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
    }

    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser)
    {
        await Task.CompletedTask;
        // The role checks run first and the awaited calls short-circuit in order. The remote
        // ecommerce calls are therefore made only after the peer permission is non-zero.
        if ((currentUser.HasRole("Administrator,Reseller,User") &&
             selectedUser.HasRole("Administrator,Reseller,User")) &&
            await PeerRoleService.GetPermAccess(currentUser, PeerPerm.Ecommerce)!=0 &&
            await ProxyProvider.Ecommerce.EcommerceServiceExistsAsync() &&
            await ProxyProvider.Ecommerce.AllowUpdateCustomerProfileAsync(selectedUser.UserId))
        {
            // The item's Title and Icon come from the control and are then replaced with the
            // Marketplace title and stack icon.
            var result = CreateMenuItem(Consts.Control.Ecommerce_SubscriptionsBuy, selectedUser.UserId,
                home: HomeIconType.Stack);
            result.Icon = IconUi.Stack;
            result.Title =Loc["Marketplace"];
            return result;
        }
        return null;
    }
}
