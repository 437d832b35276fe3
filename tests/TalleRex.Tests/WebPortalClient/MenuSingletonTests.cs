using BlazorComponentBus;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>MenuSingleton (053): the user, package and organization a page works on, taken from its address and
/// filled in from the current context only where that context holds the id just fixed; and the menu defaults are
/// reloaded only when one of those ids changes.</summary>
public class MenuSingletonTests
{
	[Fact]
	public void MissingIds_AreBorrowedOnlyFromAMatchingContext()
	{
		var (menu, _) = ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults()));
		using var singleton = new MenuSingleton(new TestNavigation(), menu, new ComponentBus());
		singleton.SetCurrent(new MenuDefaults { UserId = 3, PackageId = 10, OrgId = 20 });
		singleton.SetRoot(new MenuDefaults { UserId = 1 });

		Assert.Equal((3, 10, 20), Ids(singleton, "/?orgItemId=20"));
		Assert.Equal((null, null, 21), Ids(singleton, "/?orgItemId=21"));
		Assert.Equal((3, 10, 20), Ids(singleton, "/?packageId=10"));
		Assert.Equal((4, null, null), Ids(singleton, "/?userId=4"));
		Assert.Equal((1, null, null), Ids(singleton, "/"));
	}

	[Fact]
	public async Task Defaults_AreReloadedOnlyWhenAnIdOfTheAddressChanges()
	{
		await using var context = new BunitContext();
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("/?userId=3");
		var (menu, fake) = ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults()));
		var bus = new ComponentBus();
		var changes = 0;
		bus.Subscribe<MenuDefaultsChangedEvent>(_ => changes++);
		using var singleton = new MenuSingleton(navigation, menu, bus);
		var first = singleton.Defaults;

		navigation.NavigateTo("/SpaceExchangeServer/Users?userId=3");
		Assert.Same(first, singleton.Defaults);
		Assert.Equal(0, changes);

		navigation.NavigateTo("/?userId=4");
		Assert.NotSame(first, singleton.Defaults);
		Assert.Equal(1, changes);
		await singleton.Defaults!.Value;
		Assert.Equal("/?userId=4", Assert.Single(fake.Calls).Args[0]);
	}

	private static (int?, int?, int?) Ids(MenuSingleton singleton, string url)
	{
		singleton.GetParametersFromUrl(url, out var userId, out var packageId, out var orgId, out _);
		return (userId, packageId, orgId);
	}
}
