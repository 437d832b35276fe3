using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Servers.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>RDS servers of an organization (part 063): the add-server dialog lists the package's free servers,
/// keeps its add button disabled until one is picked, then assigns that server to the organization and tells the
/// page to reload.</summary>
public class RdsServersComponentsTests
{
	[Fact]
	public async Task TheAddButtonWaitsForAPick_ThenAssignsThatServer()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetFreeRdsServers) => Task.FromResult(new[] { new RdsServerUi { Id = 6, Name = "rds-a" }, new RdsServerUi { Id = 7, Name = "rds-b" } }),
			nameof(IRdsController.AddRdsServerToOrganization) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var reloads = 0;
		var cut = context.Render<AddServerModalDialog>(p => p
			.Add(x => x.OrgItemId, 4)
			.Add(x => x.PackageId, 2)
			.Add(x => x.OnServerAdded, () => reloads++));

		await cut.InvokeAsync(cut.Instance.OpenDialog);
		Assert.Equal(2, Assert.Single(fake.Calls).Args[0]);
		Assert.True(cut.Find(".assm-actions button").HasAttribute("disabled"));

		cut.Find(".dropdown-selector-trigger").Click();
		cut.FindAll(".dropdown-selector-option").Single(o => o.TextContent.Contains("rds-b")).Click();
		Assert.False(cut.Find(".assm-actions button").HasAttribute("disabled"));
		await cut.Find(".assm-actions button").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(1, reloads));
		Assert.Equal(new object?[] { 4, 2, 7 }, fake.Calls.Single(c => c.Name == nameof(IRdsController.AddRdsServerToOrganization)).Args);
	}
}
