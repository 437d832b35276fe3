using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Providers.Base.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// User role templates: only administrators and resellers whose peer role grants the template permission
/// reach them, and a request for no user or for oneself works on the signed-in account's owner.
/// </summary>
public class UserRoleTemplatesControllerTests
{
	// The controller for the signed-in user; no system peer role is defined, so a role of 0 has full access.
	private static (UserRoleTemplatesController, OrganizationServiceFakes) Controller(UserInfo signedIn, PeerPermContext accountType)
	{
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", signedIn).On("GetSystemPeerRoles", new List<PeerRoleTiny>());
		var (authorized, peerRoles) = SignedIn(fakes.Provider, Claims(signedIn, accountType));
		return (new UserRoleTemplatesController(fakes.Provider, authorized, peerRoles), fakes);
	}

	[Fact]
	public async Task Templates_are_read_for_the_owner_of_the_signed_in_peer_and_refused_without_role_or_permission()
	{
		// A peer of reseller 2: its own id and no id mean the reseller's templates, another id that user's.
		var (controller, fakes) = Controller(new UserInfo { UserId = 20, OwnerId = 2, IsPeer = true, Username = "peer", Role = UserRole.Reseller },
			PeerPermContext.Reseller);
		Assert.Empty(await controller.GetTemplates(20));
		await controller.GetTemplates(0);
		await controller.GetTemplates(7);
		Assert.Equal([2, 2, 7], fakes.Calls.Where(c => c.Name == "GetUserRoleTemplates").Select(c => (int)c.Args[0]));

		// A customer, or a peer whose role is disabled: refused before the Enterprise Server is asked.
		var (customer, customerFakes) = Controller(new UserInfo { UserId = 9, Username = "customer", Role = UserRole.User }, PeerPermContext.Customer);
		await Assert.ThrowsAsync<BusinessErrorException>(() => customer.GetTemplates(9));
		var (disabled, disabledFakes) = Controller(new UserInfo { UserId = 21, OwnerId = 2, IsPeer = true, PeerRoleId = -1, Username = "off", Role = UserRole.Reseller },
			PeerPermContext.Reseller);
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => disabled.RemoveTemplate(0, 3));
		Assert.DoesNotContain(customerFakes.Calls.Concat(disabledFakes.Calls), c => c.Name.Contains("UserRoleTemplate"));
	}
}
