using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Copying a peer role: only with access to assign roles and only a role of the given owner; the copy
/// is a new custom role with new modules, named with the copy suffix until the name is free.
/// </summary>
public class PeerRolesControllerTests
{
	// Roles of owner 9: "Support" and its first copy; role 3 has one module.
	private static OrganizationServiceFakes Roles()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoles", new List<PeerRole>
			{
				new() { Id = 3, OwnerUserId = 9, Name = " Support ", SystemRole = 1 },
				new() { Id = 4, OwnerUserId = 9, Name = "support - CopySuffix" },
			});
		fakes.Table["GetPeerRoleModules"] = args => (int)args[0] == 3
			? new List<PeerRoleModule> { new() { Id = 11, PeerRoleId = 3, Page = "PeerRoles", Control = "", AccessType = 15 } }
			: new List<PeerRoleModule>();
		return fakes;
	}

	private static PeerRolesController Controller(OrganizationServiceFakes fakes, UserInfo user, PeerPermContext accountType)
	{
		fakes.On("GetCurrentLoggedPeer", user);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, accountType)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return new PeerRolesController(fakes.Provider, authorized, new Keys<PeerRolesController>(), peerRoles);
	}

	[Fact]
	public async Task A_copy_is_a_new_custom_role_named_until_free_and_only_of_the_owner_with_access()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = Roles();

		await Controller(fakes, admin, PeerPermContext.Admin).Copy(3, 9);

		var copy = (PeerRole)fakes.ArgsOf("AddPeerRole")[0];
		Assert.Equal((0, null, "Support - CopySuffix - CopySuffix"), (copy.Id, copy.SystemRole, copy.Name));
		var module = Assert.Single(copy.PeerRoleModules);
		Assert.Equal((0, 0, "PeerRoles", 15), (module.Id, module.PeerRoleId, module.Page, module.AccessType));

		// A role listed for another owner (an inherited one) is not copied.
		var inherited = Roles();
		await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Controller(inherited, admin, PeerPermContext.Admin).Copy(3, 8));
		Assert.DoesNotContain(inherited.Calls, c => c.Name == "AddPeerRole");

		// A peer whose role gives no access to assigning roles may not copy.
		var peer = new UserInfo { UserId = 20, Username = "peer", IsPeer = true, OwnerId = 9, PeerRoleId = 6 };
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => Controller(Roles(), peer, PeerPermContext.Admin).Copy(3, 9));
	}
}
