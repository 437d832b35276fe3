using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.DeviceAppGroups;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Device application groups (016), the edit page: the apps offered for adding leave out the group's members
/// (whatever their case), and adding sends the ticked apps' names to the group.</summary>
public class DeviceAppGroupEditTests
{
	[Fact]
	public async Task TheAddListLeavesOutMembers_AndAddingSendsTheTickedNames()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (groups, fake) = ControllerFake.Create<IDeviceAppGroupsController>((name, _) => name switch
		{
			nameof(IDeviceAppGroupsController.GetDeviceAppGroup) => Task.FromResult(new DeviceAppGroupUi { Id = 5, Name = "Collaboration", AppNames = ["Microsoft Teams"] }),
			nameof(IDeviceAppGroupsController.AddAppsToDeviceAppGroup) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		var (apps, _) = ControllerFake.Create<IApplicationsController>((name, _) => name == nameof(IApplicationsController.GetApplicationsPaged)
			? Task.FromResult(new TablePagedDataUi<ApplicationUi>
			{
				Total = 3,
				Data = [new() { Id = 1, Name = "microsoft teams" }, new() { Id = 2, Name = "Zoom Workplace" }, new() { Id = 3, Name = "Slack" }]
			})
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(groups);
		context.Services.AddSingleton(apps);
		context.Services.GetRequiredService<NavigationManager>().NavigateTo("/settings/application-groups/edit?id=5");

		var cut = context.Render<Edit>();
		cut.WaitForAssertion(() => Assert.Contains("Zoom Workplace", cut.Markup));
		var offered = cut.FindAll("tr").Where(r => r.QuerySelector("input[type=checkbox]") != null && r.QuerySelector("td") != null).ToList();
		Assert.Equal(["Slack", "Zoom Workplace"], offered.Select(r => r.QuerySelectorAll("td").First(td => td.TextContent.Trim().Length > 0).TextContent.Trim()).Order());

		await offered.First(r => r.TextContent.Contains("Zoom Workplace")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_AddSelected").ClickAsync(new());

		var add = Assert.Single(fake.Calls, c => c.Name == nameof(IDeviceAppGroupsController.AddAppsToDeviceAppGroup));
		Assert.Equal(5, add.Args[0]);
		Assert.Equal(["Zoom Workplace"], (List<string>)add.Args[1]!);
	}

	[Fact]
	public async Task SavingANewGroup_MovesToItsEditAddress()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (groups, fake) = ControllerFake.Create<IDeviceAppGroupsController>((name, _) => name switch
		{
			nameof(IDeviceAppGroupsController.CreateDeviceAppGroup) => Task.FromResult(7),
			nameof(IDeviceAppGroupsController.GetDeviceAppGroup) => Task.FromResult(new DeviceAppGroupUi { Id = 7, Name = "Collaboration", AppNames = [] }),
			_ => throw new InvalidOperationException(name)
		});
		var (apps, _) = ControllerFake.Create<IApplicationsController>((name, _) => name == nameof(IApplicationsController.GetApplicationsPaged)
			? Task.FromResult(new TablePagedDataUi<ApplicationUi> { Total = 0, Data = [] })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(groups);
		context.Services.AddSingleton(apps);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("/settings/application-groups/add");

		var cut = context.Render<Edit>();
		cut.Find("input").Change("Collaboration");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.EndsWith(Uri.EscapeDataString("edit?id=7"), navigation.Uri));
		Assert.Equal("Collaboration", ((DeviceAppGroupUi)fake.Calls.Single(c => c.Name == nameof(IDeviceAppGroupsController.CreateDeviceAppGroup)).Args[0]!).Name);
	}
}
