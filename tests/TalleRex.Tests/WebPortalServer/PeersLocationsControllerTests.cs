using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The locations a peer may be given: those of organizations whose space allows locations, grouped
/// by organization, each checked when the peer has it and the group all checked when every one is.
/// </summary>
public class PeersLocationsControllerTests
{
	private static PackageContext Space(int locationsAllowed) => new()
	{
		GroupsArray = [],
		QuotasArray = [new QuotaValueInfo { QuotaName = "HostedSolution.Locations", QuotaTypeId = 1, QuotaAllocatedValue = locationsAllowed }],
	};

	[Fact]
	public async Task Locations_of_organizations_allowing_them_are_grouped_and_checked_as_the_peer_has_them()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", admin)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetUserPeerLocations", new UserPeerLocationsInfo { UserId = 20, LocationIds = [1, 2, 5] })
			.On("GetPeerAvailableOrganizationLocations", new List<OrganizationLocation>
			{
				new() { Id = 1, ItemId = 100, ItemName = "Contoso", LocationName = "HQ" },
				new() { Id = 5, ItemId = 300, ItemName = "Northwind", LocationName = "Dock" },
				new() { Id = 2, ItemId = 100, ItemName = "Contoso", LocationName = "Branch" },
				new() { Id = 3, ItemId = 200, ItemName = "Fabrikam", LocationName = "Lab" },
				new() { Id = 6, ItemId = 300, ItemName = "Northwind", LocationName = "Yard" },
				new() { Id = 0, ItemId = 100, ItemName = "Contoso", LocationName = "Unsaved" },
			});
		// Fabrikam's space (12) allows no locations.
		fakes.Table["GetOrganization"] = args => new Organization { PackageId = (int)args[0] == 200 ? 12 : 11 };
		fakes.Table["GetPackageContext"] = args => Space((int)args[0] == 12 ? 0 : 1);
		// One request for the signed-in user and the per-request package cache.
		var request = new HttpContextAccessor { HttpContext = Request(Claims(admin, PeerPermContext.Admin)) };
		var authorized = new AuthorizedUserProvider(request, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		var packages = new PackageContextService(fakes.Provider, request);

		var model = await new PeersLocationsController(fakes.Provider, authorized, null!, peerRoles, packages).GetPeerLocationModel(20);

		Assert.Equal([(100, true), (300, false)], model.Groups.Select(g => (g.ItemId, g.AllChecked)));
		Assert.Equal([("HQ", true), ("Branch", true)], model.Groups[0].Locations.Select(l => (l.Name, l.Checked)));
		Assert.Equal([("Dock", true), ("Yard", false)], model.Groups[1].Locations.Select(l => (l.Name, l.Checked)));
	}
}
