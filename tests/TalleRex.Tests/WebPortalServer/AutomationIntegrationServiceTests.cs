using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Services.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Automation connectors may be edited by a user whose access to connector management includes editing:
/// a peer whose role only views them may not.
/// (Connector management is a permission of administrator accounts: the peer here is an administrator's.)
/// </summary>
public class AutomationIntegrationServiceTests
{
	private static Task<bool> MayEdit(RoleAccessType access)
	{
		var peer = new UserInfo { UserId = 3, Username = "peer", Role = UserRole.Administrator, IsPeer = true, OwnerId = 1, PeerRoleId = 5 };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", peer)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoleModules", new List<PeerRoleModule> { new() { Page = "AutomationIntegration", Control = "connector_management", AccessType = (int)access } });
		var (authorized, peerRoles) = SignedIn(fakes.Provider, Claims(peer, PeerPermContext.Admin));
		return new AutomationIntegrationService(authorized, peerRoles).UserHaveAccessToEditAutomationConnectors();
	}

	[Fact]
	public async Task Editing_connectors_needs_edit_access_to_connector_management()
	{
		Assert.True(await MayEdit(RoleAccessType.Edit));
		Assert.True(await MayEdit(RoleAccessType.All));
		Assert.False(await MayEdit(RoleAccessType.View));
		Assert.False(await MayEdit(RoleAccessType.None));
	}
}
