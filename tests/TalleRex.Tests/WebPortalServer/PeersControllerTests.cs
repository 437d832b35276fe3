using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A peer's PAM and PIM permissions as one text: the PAM groups of the service of the peer's PAM
/// domain that the peer is in, then, for a peer linked to an organization user, the PIM roles and
/// groups by their stored names or, without one, by the names the organization gives their ids.
/// </summary>
public class PeersControllerTests
{
	private static OrganizationServiceFakes Peer(bool linked)
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", admin)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetUserById", new UserInfo { UserId = 20, IsPeer = true, PAMIdentity = "peer@pam.example" })
			.On("GetUserPAMShadowGroup", new List<UserPAMShadowGroup> { new() { ServicePAMShadowGroupId = 1 }, new() { ServicePAMShadowGroupId = 3 } })
			.On("GetUserPimEligibleRoles", new UserPimEligibleRole[]
			{
				new() { PimEntraRoleId = "r-1", PimEntraRoleName = "Global Reader" },
				new() { PimEntraRoleId = "r-2" },
				new() { PimEntraRoleId = "r-unknown" },
			})
			.On("GetUserPimEligibleGroups", new UserPimEligibleGroup[] { new() { PimEntraGroupId = "g-1" } })
			.On("GetDirectoryRoleTemplates", new DirectoryRole[] { new() { RoleTemplateId = "R-2", DisplayName = "Security Admin" } })
			.On("GetPimEligibleGroupsForOrg", new PimEligibleEntraGroup[] { new() { GroupId = "G-1", GroupDisplayName = "Helpdesk" } })
			.On("GetLinkedOrgUserByPeerId", linked ? new ExchangeAccount { AccountId = 5, ItemId = 44 } : null!);
		fakes.Table["FindHostedOrgPAMServiceWithGroups"] = args => (string)args[0] == "pam.example"
			? new PAMServiceModel { ShadowGroups = [new() { Id = 1, DisplayName = "Admins" }, new() { Id = 2, DisplayName = "Other" }, new() { Id = 3, DisplayName = "" }] }
			: null!;
		return fakes;
	}

	private static Task<string> Permissions(OrganizationServiceFakes fakes)
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(admin, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return new PeersController(fakes.Provider, new Keys<PeersController>(), peerRoles, authorized, null!).GetPeerPamPimPermissions(20);
	}

	[Fact]
	public async Task Pam_groups_come_by_the_pam_domain_and_pim_names_by_store_or_by_the_organization_list()
	{
		var linked = Peer(linked: true);
		Assert.Equal("Admins, Global Reader, Security Admin, Helpdesk", await Permissions(linked));
		// The organization's lists are asked for the linked user's organization.
		Assert.Equal(44, linked.ArgsOf("GetDirectoryRoleTemplates")[0]);

		// A peer linked to no organization user has its PAM groups only.
		Assert.Equal("Admins", await Permissions(Peer(linked: false)));
	}
}
