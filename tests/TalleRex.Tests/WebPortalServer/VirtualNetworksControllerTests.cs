using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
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
}
