using System.Security.Claims;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.Code.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Peer permissions: the access a user has to a permission, from the account type, the effective peer
/// role and that role's modules, and which users hold a system role.
/// </summary>
public class PeerRoleServiceTests
{
	// System roles: 8 for resellers, 9 for administrators. Role 5 is a custom role.
	private static readonly List<PeerRoleTiny> SystemRoles =
		[new() { Id = 8, SystemRole = (int)SystemPeerRole.Reseller }, new() { Id = 9, SystemRole = (int)SystemPeerRole.Administrator }];

	private static List<PeerRoleModule> Modules(int peerRoleId) => peerRoleId switch
	{
		// Two rows of one page/control in other cases: the higher access wins.
		5 => [new() { Page = "spaceexchangeserver", Control = "MAILBOXES", AccessType = (int)RoleAccessType.View },
			new() { Page = "SPACEEXCHANGESERVER", Control = "mailboxes", AccessType = (int)RoleAccessType.Edit },
			new() { Page = "SpaceExchangeServer", Control = "contacts", AccessType = (int)RoleAccessType.All }],
		8 => [new() { Page = "SpaceExchangeServer", Control = "mailboxes", AccessType = (int)RoleAccessType.View }],
		_ => []
	};

	// The service as the given user signed in, of the given account type.
	private static PeerRoleService Service(UserInfo? signedIn = null, PeerPermContext accountType = PeerPermContext.Customer)
	{
		var proxies = UsersServer((name, args) => name switch
		{
			nameof(IUserController.GetSystemPeerRoles) => SystemRoles,
			nameof(IUserController.GetPeerRoleModules) => Modules((int)args![0]!),
			_ => throw new NotSupportedException(name)
		});
		var (_, service) = SignedIn(proxies, signedIn is null ? []
			: [new Claim("userid", signedIn.UserId.ToString()), new Claim("accounttype", ((int)accountType).ToString())]);
		return service;
	}

	[Fact]
	public async Task Access_comes_from_the_effective_role_modules_within_the_perms_of_the_account_type()
	{
		var peer = new UserInfo { UserId = 20, IsPeer = true, PeerRoleId = 5, Role = UserRole.User };
		Assert.Equal(RoleAccessTypeUi.Edit, await Service(peer).GetPermAccess(peer, PeerPerm.SpaceExchangeServerMailboxes));

		// A user without a role of its own takes the system role of its account type.
		var reseller = new UserInfo { UserId = 30, Role = UserRole.Reseller };
		Assert.Equal(RoleAccessTypeUi.View, await Service().GetPermAccess(reseller, PeerPerm.SpaceExchangeServerMailboxes));
		// One with no system role for its type is the master administrator: full access.
		var customer = new UserInfo { UserId = 31, Role = UserRole.User };
		Assert.Equal(RoleAccessTypeUi.Full, await Service().GetPermAccess(customer, PeerPerm.SpaceExchangeServerMailboxes));

		// A disabled role, a role without the module and no user get nothing.
		var disabled = new UserInfo { UserId = 21, IsPeer = true, PeerRoleId = -1 };
		Assert.Equal(RoleAccessTypeUi.None, await Service(disabled).GetPermAccess(disabled, PeerPerm.SpaceExchangeServerMailboxes));
		var other = new UserInfo { UserId = 22, IsPeer = true, PeerRoleId = 6 };
		Assert.Equal(RoleAccessTypeUi.None, await Service(other).GetPermAccess(other, PeerPerm.SpaceExchangeServerMailboxes));
		Assert.Equal(RoleAccessTypeUi.None, await Service().GetPermAccess(null!, PeerPerm.SpaceExchangeServerMailboxes));

		// A permission not offered to the account type is none, even for the master administrator of it.
		Assert.Equal(RoleAccessTypeUi.None, await Service().GetPermAccess(customer, PeerPerm.User_AutomationConnectorManagement));
		Assert.True(await Service(peer).HasPerm(peer, PeerPerm.SpaceExchangeServerMailboxes, RoleAccessTypeUi.Edit));
		Assert.False(await Service(peer).HasPerm(peer, PeerPerm.SpaceExchangeServerMailboxes, RoleAccessTypeUi.Add));
	}

	[Fact]
	public async Task The_pages_that_customers_are_offered_answer_them_and_the_administrators_and_resellers_pages_stay_shut()
	{
		// The customer's master account: full access within what its account type is offered.
		var customer = new UserInfo { UserId = 31, Role = UserRole.User };
		Assert.Equal(RoleAccessTypeUi.Full, await Service(customer).GetPermAccess(customer, PeerPerm.TasksRunningView));
		Assert.Equal(RoleAccessTypeUi.Full, await Service(customer).GetPermAccess(customer, PeerPerm.PeerPermissions));
		Assert.Equal(RoleAccessTypeUi.None, await Service(customer).GetPermAccess(customer, PeerPerm.ManagedDevices_AzureLogAnalytics));
		Assert.Equal(RoleAccessTypeUi.None, await Service(customer).GetPermAccess(customer, PeerPerm.Server));
	}

	[Fact]
	public async Task System_roles_are_held_by_non_peers_and_by_peers_with_a_system_role_and_admin_ones_only_by_administrators()
	{
		Assert.True(await Service().HasSystemRole(new UserInfo { UserId = 30, Role = UserRole.Reseller }));
		Assert.True(await Service().HasSystemRole(new UserInfo { UserId = 20, IsPeer = true, PeerRoleId = 8 }));
		Assert.False(await Service().HasSystemRole(new UserInfo { UserId = 20, IsPeer = true, PeerRoleId = 5 }));
		Assert.False(await Service().HasSystemRole(new UserInfo { UserId = 30, PeerRoleId = -1 }));

		// The admin system role needs the administrator account type and the master or system admin role.
		Assert.True(await Service().HasAdminSystemRole(new UserInfo { UserId = 1, Role = UserRole.Administrator }));
		var adminPeer = new UserInfo { UserId = 40, IsPeer = true, PeerRoleId = 9 };
		Assert.True(await Service(adminPeer, PeerPermContext.Admin).HasAdminSystemRole(adminPeer));
		var resellerPeer = new UserInfo { UserId = 41, IsPeer = true, PeerRoleId = 9 };
		Assert.False(await Service(resellerPeer, PeerPermContext.Reseller).HasAdminSystemRole(resellerPeer));
		Assert.False(await Service().HasAdminSystemRole(new UserInfo { UserId = 30, Role = UserRole.Reseller }));
	}
}
