using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Dto.Users;
using LocationIpAddressEdit = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's location IP address pages (part 014): editing an address takes the location that its
/// IP resolves to over the stored one, and Update sends it with the package address of the query, then returns to
/// the list.</summary>
public class LocationIpAddressEditPageTests
{
	[Fact]
	public async Task TheLocationResolvedFromTheIp_IsShownAndSent()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) =>
			Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator })).Controller);
		var (addresses, fake) = ControllerFake.Create<ILocationIpAddressesController>((name, _) => name switch
		{
			nameof(ILocationIpAddressesController.GetIpAddress) => Task.FromResult(new LocationIpAddressUi { Id = 6, LocationId = 5, PackageAddressId = 1, IpAddress = "192.0.2.10" }),
			nameof(ILocationIpAddressesController.GetLocationByIpAddress) => Task.FromResult(8),
			nameof(ILocationIpAddressesController.UpdateLocationIpAddress) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(addresses);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationLocationsFromDb) => Task.FromResult(new[]
			{
				new OrganizationLocationUi { Id = 5, LocationName = "Head office" },
				new OrganizationLocationUi { Id = 8, LocationName = "Warehouse" },
			}),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<ISystemSettingsController>((_, _) => Task.FromResult(false)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/organizations/organization/all-locations-ip-address/edit?id=6&orgItemId=4&packageId=2&packageAddressId=77");

		var cut = context.Render<LocationIpAddressEdit>();
		cut.WaitForAssertion(() => Assert.Contains("Warehouse", cut.Markup));
		Assert.Equal(["192.0.2.10", 4], fake.Calls.Single(c => c.Name == nameof(ILocationIpAddressesController.GetLocationByIpAddress)).Args);
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Update").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ILocationIpAddressesController.UpdateLocationIpAddress)));
		var sent = fake.Calls.Single(c => c.Name == nameof(ILocationIpAddressesController.UpdateLocationIpAddress)).Args;
		Assert.Equal((2, 4), ((int)sent[0]!, (int)sent[1]!));
		var model = (LocationIpAddressUi)sent[2]!;
		Assert.Equal((8, 77), (model.LocationId, model.PackageAddressId));
		Assert.DoesNotContain("/edit", navigation.Uri);
	}
}
