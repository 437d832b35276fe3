using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Virtualization;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Virtual networks: only an administrator may edit a network's address, and a space may add networks
/// while its network quota is not used up.
/// </summary>
public class VirtualNetworksControllerTests
{
	// Network 4 stored as editable; space 12's network quota exhausted or not.
	private static VirtualNetworksController Controller(UserInfo signedIn, PeerPermContext accountType, bool exhausted = false)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", signedIn)
			.On("GetVirtualNetwork", new VirtualNetwork { Id = 4, Ip = "10.0.0.0/24", Vlan = 7, IsAddressEditable = true })
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = [new() { QuotaName = "VPS2016.NumberOfVirtualNetworks", QuotaAllocatedValue = 2, QuotaExhausted = exhausted }]
			});
		var (authorized, _) = SignedIn(fakes.Provider, Claims(signedIn, accountType));
		// The accessors share the request: the package context is kept in the signed-in one.
		return new VirtualNetworksController(fakes.Provider, authorized, new PackageContextService(fakes.Provider, new HttpContextAccessor()));
	}

	[Fact]
	public async Task Only_an_administrator_edits_the_address_and_networks_are_added_within_the_quota()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var reseller = new UserInfo { UserId = 2, Username = "reseller", Role = UserRole.Reseller };

		var network = await Controller(admin, PeerPermContext.Admin).GetVirtualNetwork(4);
		Assert.Equal((4, "10.0.0.0/24", 7, true), (network.Id, network.Ip, network.Vlan, network.IsAddressEditable));
		Assert.False((await Controller(reseller, PeerPermContext.Reseller).GetVirtualNetwork(4)).IsAddressEditable);

		Assert.True(await Controller(admin, PeerPermContext.Admin).IsNumberOfVirtualNetworksEnabled(12));
		Assert.False(await Controller(admin, PeerPermContext.Admin, exhausted: true).IsNumberOfVirtualNetworksEnabled(12));
	}

	[Fact]
	public async Task A_page_of_networks_comes_with_the_count_of_all_of_them()
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		VirtualNetworkExtended[] stored = [new() { Id = 1, Ip = "10.0.1.0/24" }, new() { Id = 2, Ip = "10.0.2.0/24" }, new() { Id = 3, Ip = "10.0.3.0/24" }];
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", admin);
		// The server pages as it is asked: the rows from startRow on, at most maximumRows of them.
		fakes.Table["GetVirtualNetworksExtended"] = args => stored.Skip((int)args[4]).Take((int)args[5] <= 0 ? int.MaxValue : (int)args[5]).ToArray();
		var (authorized, _) = SignedIn(fakes.Provider, Claims(admin, PeerPermContext.Admin));
		var controller = new VirtualNetworksController(fakes.Provider, authorized, new PackageContextService(fakes.Provider, new HttpContextAccessor()));

		var first = await controller.GetVirtualNetworksExtended(new VirtualNetworksTablePagedFilter { PageIndex = 0, PageSize = 2 });
		var second = await controller.GetVirtualNetworksExtended(new VirtualNetworksTablePagedFilter { PageIndex = 1, PageSize = 2 });

		Assert.Equal([1, 2], first.Data.Select(n => n.Id));
		Assert.Equal([3], second.Data.Select(n => n.Id));
		Assert.Equal((3, 3), (first.Total, second.Total));
	}
}
