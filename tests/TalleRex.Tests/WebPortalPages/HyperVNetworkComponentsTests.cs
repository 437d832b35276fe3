using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Hyper-V network components (part 064): the private addresses box hands the form one entry per
/// address typed, whatever the spacing, each once.</summary>
public class HyperVNetworkComponentsTests
{
	[Fact]
	public async Task PrivateAddressesAreSplitOnWhitespaceAndSentOnce()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		string[]? sent = null;

		// the editor does not parse addresses, so host names stand in for them
		var cut = context.Render<PrivateIpAddressesEditor>(p => p.Add(x => x.IpAddressesChanged, (string[] v) => sent = v));
		await cut.Find("textarea").ChangeAsync(new() { Value = "addr-a\r\n  addr-b addr-a\t\n\n" });

		Assert.Equal(["addr-a", "addr-b"], sent);
		Assert.Equal("addr-a\naddr-b", cut.Find("textarea").GetAttribute("value") ?? cut.Find("textarea").TextContent);
	}
}
