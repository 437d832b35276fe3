using System.Net;
using TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The virtual machines proxy of part 053 as the VM General tab reads it.</summary>
public class VirtualMachinesProxyTests
{
	[Fact]
	public async Task An_off_machines_thumbnail_reads_as_none_so_the_General_tab_goes_on_to_its_policies()
	{
		// The server's controller answers a null image (the machine shows no screen) with 204.
		var server = new FakeServer(HttpStatusCode.NoContent, "");

		Assert.Null(await new VirtualMachinesProxy(server, new TestNavigation()).GetVirtualMachineThumbnail(1));
		Assert.Equal("http://portal.test/api/Settings/VirtualMachines/GetVirtualMachineThumbnail", Assert.Single(server.Requests).RequestUri!.ToString());
	}
}
