using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The marketplace entry leads to the subscription shop of the selected user, and shows only while the
/// signed-in user has the ecommerce permission, an ecommerce service exists and the selected user's
/// customer profile may be updated.
/// </summary>
public class MarketplaceMenuBuilderTests
{
	private static Task<MenuItem?> Entry(UserInfo signedIn, bool serviceExists, bool profileUpdatable)
	{
		// No system peer roles: a user who is no peer acts as the master administrator; peer role 5 has no modules.
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", signedIn)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoleModules", new List<PeerRoleModule>())
			.On("EcommerceServiceExists", serviceExists);
		fakes.Table["AllowUpdateCustomerProfile"] = args => (int)args[0] == 5 && profileUpdatable;
		var (_, peerRoles) = SignedIn(fakes.Provider, Claims(signedIn, PeerPermContext.Admin));
		var builder = new MarketplaceMenuBuilder(new Keys<MarketplaceMenuBuilder>(), peerRoles, new HttpContextAccessor(), fakes.Provider);
		return builder.Build(signedIn, new UserInfo { UserId = 5, Role = UserRole.User });
	}

	[Fact]
	public async Task The_marketplace_shows_with_the_ecommerce_permission_a_service_and_an_updatable_profile()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };

		var entry = await Entry(admin, true, true);
		Assert.Equal(("Marketplace", IconUi.Stack, HomeIconType.Stack), (entry!.Title, entry.Icon, entry.HomeIcon));
		Assert.Equal(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy, userId: 5), entry.Url);

		// No ecommerce service, a profile that may not be updated, or a peer without the permission: no entry.
		Assert.Null(await Entry(admin, false, true));
		Assert.Null(await Entry(admin, true, false));
		Assert.Null(await Entry(new UserInfo { UserId = 3, Username = "peer", Role = UserRole.Administrator, IsPeer = true, OwnerId = 1, PeerRoleId = 5 }, true, true));
	}
}
