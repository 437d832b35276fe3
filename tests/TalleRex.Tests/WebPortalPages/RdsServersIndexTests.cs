using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Users;
using RdsServersIndex = TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Servers.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The RDS servers of an organization (part 063): a server that still belongs to a collection offers no
/// removal, and removing a free server sends its organization item and id once the user confirms.</summary>
public class RdsServersIndexTests
{
	[Fact]
	public async Task OnlyServersOutsideACollection_CanBeRemoved()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.All));
		RdsServerUi[] servers =
		[
			new() { Id = 1, ItemId = 9, Name = "rds-free" },
			new() { Id = 2, ItemId = 9, Name = "rds-used", RdsCollectionId = 4 },
		];
		var (rds, fake) = ControllerFake.Create<IRdsController>((name, _) => name switch
		{
			nameof(IRdsController.GetOrganizationRdsServersPaged) => Task.FromResult(new TablePagedDataUi<RdsServerUi> { Total = 2, Data = servers }),
			nameof(IRdsController.CanAddServerToOrganization) => Task.FromResult(false),
			nameof(IRdsController.RemoveRdsServerFromOrganization) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(rds);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((_, _) => Task.FromResult(new OrganizationStatisticsUi())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { Role = UserRoleUi.Customer })).Controller);

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?orgItemId=9&packageId=2");
		var cut = context.Render<RdsServersIndex>();

		cut.WaitForAssertion(() => Assert.Contains("rds-used", cut.Markup));
		var remove = Assert.Single(cut.FindAll("[title=Label_RemoveServer]"));
		Assert.Contains("rds-free", remove.Closest("tr")!.TextContent);

		await remove.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IRdsController.RemoveRdsServerFromOrganization)));
		Assert.Equal(new object?[] { 9, 1 }, fake.Calls.Single(c => c.Name == nameof(IRdsController.RemoveRdsServerFromOrganization)).Args);
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "success");
	}
}
