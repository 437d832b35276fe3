using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs.IpAddressesTab;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A location's IP address dialogs (part 014): when the addresses to allocate fail to load, Allocate stays
/// disabled and Retry loads them again; the addresses then picked are allocated to the dialog's location.</summary>
public class LocationAllocateIpDialogTests
{
	[Fact]
	public async Task AFailedLoad_KeepsAllocateDisabled_UntilRetryLoadsTheAddresses()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		int loads = 0;
		var (controller, fake) = ControllerFake.Create<ILocationIpAddressesController>((name, _) => name switch
		{
			nameof(ILocationIpAddressesController.GetLocationIpAddressesForAllocation) => ++loads == 1
				? Task.FromException<IEnumerable<LocationIpAddressAllocationUi>>(new InvalidOperationException("down"))
				: Task.FromResult<IEnumerable<LocationIpAddressAllocationUi>>(
				[
					new() { ExternalIp = "192.0.2.10", AddressId = "1" },
					new() { ExternalIp = "192.0.2.11", AddressId = "2" },
				]),
			nameof(ILocationIpAddressesController.AllocateLocationIpAddresses) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var cut = context.Render<AllocateModalDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2).Add(x => x.LocationId, 9));
		AngleSharp.Dom.IElement Allocate() => cut.FindAll(".modal-footer button").First(b => b.TextContent.Contains("Button_Allocate"));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog());
		cut.WaitForAssertion(() => Assert.Contains("Error_LoadFailed", cut.Markup));
		Assert.True(Allocate().HasAttribute("disabled"));
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");

		cut.FindAll("button").First(b => b.TextContent.Contains("Retry")).Click();
		cut.WaitForAssertion(() => Assert.False(Allocate().HasAttribute("disabled")));
		await cut.InvokeAsync(() => cut.FindComponent<DropdownSelector<string>>().Instance.SelectedValuesChanged.InvokeAsync(["192.0.2.11"]));
		Allocate().Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ILocationIpAddressesController.AllocateLocationIpAddresses)));
		var sent = (LocationAllocateIpAddressModel)fake.Calls.Single(c => c.Name == nameof(ILocationIpAddressesController.AllocateLocationIpAddresses)).Args[0]!;
		Assert.Equal((2, 4, 9), (sent.PackageId, sent.OrgItemId, sent.LocationId));
		Assert.Equal(["192.0.2.11"], sent.IpAddresses);
	}
}
