using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.VirtualNetworks;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The virtual network editor (part 053): a network whose address may no longer be edited offers no delete
/// and locks its address, and saving it sends the network and goes back to the list of the customer's plan.</summary>
public class VirtualNetworkEditTests
{
	[Fact]
	public async Task ALockedNetwork_OffersNoDelete_AndIsSavedBackToThePlansList()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var network = new VirtualNetworkUi { Id = 3, Ip = "10.2.0.0", Vlan = 7, Comment = "core", IsAddressEditable = false };
		var (networks, fake) = ControllerFake.Create<IVirtualNetworksController>((name, _) => name switch
		{
			nameof(IVirtualNetworksController.GetVirtualNetwork) => Task.FromResult(network),
			nameof(IVirtualNetworksController.CreateOrUpdateVirtualNetwork) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(networks);
		var navigation = context.Services.GetRequiredService<NavigationManager>();

		var cut = context.Render<VirtualNetworkEdit>(p => p.Add(x => x.Id, 3).Add(x => x.PackageId, 5)
			.Add(x => x.Control, Control.VirtualNetworks_Edit).Add(x => x.RedirectControl, Control.VirtualNetworks_Index));
		cut.WaitForAssertion(() => cut.Find("form"));
		Assert.DoesNotContain(cut.FindAll("button"), b => b.TextContent.Contains("Delete"));
		Assert.True(cut.Find("input:not([type=number])").HasAttribute("disabled"));

		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IVirtualNetworksController.CreateOrUpdateVirtualNetwork)));
		Assert.Same(network, fake.Calls.Single(c => c.Name == nameof(IVirtualNetworksController.CreateOrUpdateVirtualNetwork)).Args[0]);
		Assert.Equal("http://localhost/settings/virtual-networks/index?packageId=5", navigation.Uri);
	}
}
