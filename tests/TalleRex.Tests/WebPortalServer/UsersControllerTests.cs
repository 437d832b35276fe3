using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A user's details are taken from the cheapest source: no id or the signed-in user's own id gives
/// the signed-in user, the id of the user a peer acts for gives that effective user, and only
/// another id is looked up.
/// </summary>
public class UsersControllerTests
{
	[Fact]
	public async Task The_signed_in_and_effective_users_come_without_a_lookup_and_others_by_id()
	{
		var peer = new UserInfo { UserId = 20, Username = "peer", IsPeer = true, OwnerId = 9, Status = UserStatus.Active };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", peer)
			.On("GetCurrentLoggedEffectiveUser", new UserInfo { UserId = 9, Username = "owner", Status = UserStatus.Active });
		fakes.Table["GetUserById"] = args => new UserInfo { UserId = (int)args[0], Username = $"user{args[0]}", Status = UserStatus.Active };
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(peer, PeerPermContext.Customer)) }, fakes.Provider);
		var controller = new UsersController(fakes.Provider, authorized, null!, null!, null!, null!, null!);

		Assert.Equal("peer", (await controller.GetUserInfo(null)).UserName);
		Assert.Equal("peer", (await controller.GetUserInfo(20)).UserName);
		Assert.Equal("owner", (await controller.GetUserInfo(9)).UserName);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "GetUserById");

		var other = await controller.GetUserInfo(4);
		Assert.Equal((4, "user4"), (other.UserId, other.UserName));
	}

	[Fact]
	public async Task An_authenticator_code_starting_with_zero_is_sent_with_all_six_digits()
	{
		var fakes = new OrganizationServiceFakes().On("SetAuthOtpSetup", true);
		var controller = new UsersController(fakes.Provider, null!, null!, null!, null!, null!, null!);

		Assert.True(await controller.SetAuthOtpSetup(3, "secret", 12345));
		Assert.Equal("012345", fakes.Calls.Single(c => c.Name == "SetAuthOtpSetup").Args[2]);
	}
}
