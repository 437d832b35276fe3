using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The tenant-to-tenant migration status page (066): a device is listed under each entry of its
/// ';'-separated description, yet counted once in its status and in the grand total; a status opens on a click to
/// show its descriptions with their own counts.</summary>
public class T2TMigrationStatusTests
{
	[Fact]
	public async Task ADeviceUnderTwoDescriptions_CountsOnceInItsStatusAndTheTotal()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		T2TMigrationDeviceLinkUi[] devices =
		[
			new() { Id = 1, Name = "pc-1", AzureAdMigrationStatus = AzureAdMigrationStatusUi.NotSet, AzureAdMigrationStatusDescription = "copy; wait" },
			new() { Id = 2, Name = "pc-2", AzureAdMigrationStatus = AzureAdMigrationStatusUi.NotSet, AzureAdMigrationStatusDescription = "copy" },
			new() { Id = 3, Name = "pc-3", AzureAdMigrationStatus = AzureAdMigrationStatusUi.None, AzureAdMigrationStatusDescription = null! },
		];
		var (controller, fake) = ControllerFake.Create<IDevicesController>((name, _) => name == nameof(IDevicesController.GetT2TMigrationDevices)
			? Task.FromResult(devices)
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2");
		var cut = context.Render<T2TMigrationStatus>();

		cut.WaitForAssertion(() => Assert.Equal(["NotSet 2", "None 1", "GrandTotal 3"], Rows(cut)));
		Assert.Equal(9, ((DeviceTablePagedFilter)fake.Calls.Single().Args[0]!).OrgItemId);

		cut.FindAll("tbody tr span[style]").First(s => s.TextContent.Contains("NotSet")).Click();

		cut.WaitForAssertion(() => Assert.Equal(["NotSet 2", "copy 2", "wait 1", "None 1", "GrandTotal 3"], Rows(cut)));
	}

	/// <summary>Each row's non-empty cell texts, joined by a space.</summary>
	private static List<string> Rows(IRenderedComponent<T2TMigrationStatus> cut) =>
		cut.FindAll("tbody tr").Select(r => string.Join(" ", r.QuerySelectorAll("td").Select(td => td.TextContent.Trim()).Where(t => t.Length > 0))).ToList();
}
