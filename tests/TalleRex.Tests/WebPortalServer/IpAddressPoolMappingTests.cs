using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Tests.EnterpriseServer;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Settings → IP addresses through IpAddressesController, the es client and the servers service on SQLite: an
/// address added to a pool is listed under that pool only and reads back in it; the page enums meet the Enterprise
/// Server's pools at the stored numbers.
/// </summary>
public class IpAddressPoolMappingTests
{
	[Fact]
	public async Task An_address_added_to_the_web_sites_pool_is_listed_and_read_back_in_that_pool_only()
	{
		using var db = new EsDatabase();
		using var scope = db.Scope(1, UserRole.Administrator);
		var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
		var controller = new IpAddressesController(proxies, null!);

		// RFC 5737 documentation address.
		await controller.AddIpAddress(new IpAddressEditModel { Pool = IpAddressPoolFilter.WebSites, AddressFrom = "192.0.2.10", Comments = "test" });

		var listed = await controller.GetIPAddressesPaged(new IpAddressesTablePagedFilter { Pool = IpAddressPoolFilter.WebSites, PageSize = 10 });
		var address = Assert.Single(listed.Data);
		Assert.Equal(IpAddressPoolFilter.WebSites, (await controller.GetIPAddress(address.AddressId)).Pool);
		Assert.Equal(0, (await controller.GetIPAddressesPaged(new IpAddressesTablePagedFilter { Pool = IpAddressPoolFilter.General, PageSize = 10 })).Total);
	}

	[Fact]
	public void Page_pools_meet_the_enterprise_server_pools()
	{
		Assert.Equal(IPAddressPool.VPS2012, IpAddressPoolFilter.VpsExternalNetwork.ToPool());
		Assert.Equal(IpAddressPoolFilter.WebSites.ToPool(), IPAddressPoolUi.SharedAddressPool.ToPool());
		Assert.Equal(IpAddressPoolFilter.General.ToPool(), IPAddressPoolUi.Ip4AddressPool.ToPool());
		Assert.Equal(IPAddressPool.VpsLin64, IPAddressPoolUi.Management.ToPool());
		// The create-VM wizard's external step (and the VM Network tab's add) lists the space's "Public" addresses.
		Assert.Equal(IPAddressPool.VPS2012, IPAddressPoolUi.Public.ToPool());
	}
}
