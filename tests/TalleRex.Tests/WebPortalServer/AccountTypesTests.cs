using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A peer acts under the account type of the lesser of its own role and its owner's role (administrator
/// above reseller above any other role), and as a customer when its owner can't be found.
/// </summary>
public class AccountTypesTests
{
	private static Task<PeerPermContext> AccountTypeOfPeer(UserRole role, UserRole? ownerRole)
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetUserById"] = args => (int)args[0] == 2 && ownerRole is { } owner ? new UserInfo { UserId = 2, Role = owner } : null!;
		// Nobody signed in: the claims say nothing of the peer, so its owner is looked up.
		var provider = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request() }, fakes.Provider);
		return provider.GetAccountType(new UserInfo { UserId = 3, IsPeer = true, OwnerId = 2, Role = role });
	}

	[Fact]
	public async Task A_peer_takes_the_lesser_of_its_role_and_its_owners()
	{
		Assert.Equal(PeerPermContext.Reseller, await AccountTypeOfPeer(UserRole.Reseller, UserRole.Administrator));
		Assert.Equal(PeerPermContext.Reseller, await AccountTypeOfPeer(UserRole.Administrator, UserRole.Reseller));
		Assert.Equal(PeerPermContext.Admin, await AccountTypeOfPeer(UserRole.Administrator, UserRole.Administrator));
		Assert.Equal(PeerPermContext.Customer, await AccountTypeOfPeer(UserRole.Administrator, UserRole.User));
		// A role the mapping doesn't know counts as a customer's.
		Assert.Equal(PeerPermContext.Customer, await AccountTypeOfPeer(UserRole.Administrator, (UserRole)7));
		Assert.Equal(PeerPermContext.Customer, await AccountTypeOfPeer(UserRole.Reseller, null));
	}
}
