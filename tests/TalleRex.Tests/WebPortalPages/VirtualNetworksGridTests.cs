using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks.Components;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The virtual networks grid (part 053) inside a customer's plan: a network deleted there is only released
/// from the plan, not deleted, and with the plan's networks quota used up, adding one shows the quota error and
/// opens no allocation page.</summary>
public class VirtualNetworksGridTests
{
	[Fact]
	public async Task InAPlan_DeleteReleasesTheNetwork_AndAnExhaustedQuotaStopsTheAdd()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<Quota>();
		var (networks, fake) = ControllerFake.Create<IVirtualNetworksController>((name, _) => name switch
		{
			nameof(IVirtualNetworksController.GetVirtualNetworksExtended) => Task.FromResult(new TablePagedDataUi<VirtualNetworkExtendedUi>
			{
				Data = [new VirtualNetworkExtendedUi { Id = 11, Ip = "10.1.0.0", Vlan = 4, PackageId = 5, UserName = "carol" }],
				Total = 1
			}),
			nameof(IVirtualNetworksController.DeallocateVirtualNetwork) => Task.CompletedTask,
			nameof(IVirtualNetworksController.IsNumberOfVirtualNetworksEnabled) => Task.FromResult(false),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(networks);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();

		var cut = context.Render<VirtualNetworksGrid>(p => p.Add(x => x.PackageId, 5).Add(x => x.EditControl, Control.VirtualNetworks_Edit));
		cut.WaitForAssertion(() => Assert.Contains("10.1.0.0", cut.Markup));
		await cut.Find(".fa-fw").ParentElement!.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IVirtualNetworksController.DeallocateVirtualNetwork)));
		var released = fake.Calls.Single(c => c.Name == nameof(IVirtualNetworksController.DeallocateVirtualNetwork));
		Assert.Equal((11, 5), ((int)released.Args[0]!, (int)released.Args[1]!));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IVirtualNetworksController.DeleteVirtualNetwork));

		int navigations = navigation.History.Count;
		await cut.FindAll("button").First(b => b.TextContent.Contains("Add")).ClickAsync(new());
		cut.WaitForAssertion(() => Assert.Contains("NumberOfVirtualNetworksQuotaIsExhausted", cut.Markup));
		Assert.Equal(5, fake.Calls.Single(c => c.Name == nameof(IVirtualNetworksController.IsNumberOfVirtualNetworksEnabled)).Args[0]);
		Assert.Equal(navigations, navigation.History.Count);
	}
}
