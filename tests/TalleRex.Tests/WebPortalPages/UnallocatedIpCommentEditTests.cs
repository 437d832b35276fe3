using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.UnallocatedIpsComments;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The comment on an unallocated IP address (part 014): an address with no stored comment opens a new one for
/// the address in the query, and saving sends it for the organization of the query, then returns to the list.</summary>
public class UnallocatedIpCommentEditTests
{
	[Fact]
	public async Task ANewComment_IsSavedForTheQueriedAddressAndOrganization()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (addresses, fake) = ControllerFake.Create<ILocationIpAddressesController>((name, _) => name switch
		{
			nameof(ILocationIpAddressesController.GetUnallocatedIPAddressesComment) => Task.FromResult<UnallocatedIPAddressCommentUi>(null!),
			nameof(ILocationIpAddressesController.SaveUnallocatedIPAddressComment) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(addresses);
		context.Services.AddSingleton(ControllerFake.Create<ISystemSettingsController>((_, _) => Task.FromResult(false)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/organization/all-locations-unallocated-ips-comment/edit?orgItemId=4&packageId=2&id=0&addressValue=203.0.113.7");

		var cut = context.Render<Edit>();
		cut.WaitForAssertion(() => cut.Find("form"));
		await cut.InvokeAsync(() => cut.FindComponent<TextAreaInput>().Instance.ValueChanged.InvokeAsync("Branch office NAT"));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ILocationIpAddressesController.SaveUnallocatedIPAddressComment)));
		Assert.Equal([4, 0, "203.0.113.7"], fake.Calls.First().Args);
		var saved = (UnallocatedIPAddressCommentUi)fake.Calls.Single(c => c.Name == nameof(ILocationIpAddressesController.SaveUnallocatedIPAddressComment)).Args[0]!;
		Assert.Equal((4, "203.0.113.7", "Branch office NAT"), (saved.ItemId, saved.ExternalIp, saved.Comments));
		Assert.EndsWith("?packageId=2&orgItemId=4", navigation.Uri);
	}
}
