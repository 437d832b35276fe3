using System.Net;
using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalClient;
using PeerRoleEdit = TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Edit;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The edit page of a peer role (part 052): an edited role shows the stored access level of each module as
/// its ticks (create 22 ticks view, edit and create, not delete).</summary>
public class PeerRoleCreateEditTests
{
	private static List<PeerRoleModuleGroup> Groups() =>
	[
		new PeerRoleModuleGroup
		{
			DisplayName = "Mail",
			Modules = [new PeerRoleModuleModelUi { DisplayName = "Mailboxes", PageControlName = "mail", PermType = PeerPermTypeUi.Full }]
		}
	];

	private static BunitContext NewContext(string uri, Func<string, object?[], object?> roles)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","UserId":5}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name == nameof(IUsersController.GetUserInfo)
			? Task.FromResult(new UserUi { UserId = 5, Role = UserRoleUi.Administrator })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPeerRolesController>(roles).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.Delete));
		context.Services.GetRequiredService<BunitNavigationManager>().NavigateTo(uri);
		return context;
	}

	[Fact]
	public async Task AnEditedRole_ShowsItsStoredAccessAsTicks()
	{
		await using var context = NewContext("/account/peer-roles/edit?userId=5&peerRoleId=9", (name, _) => name switch
		{
			nameof(IPeerRolesController.GetPeerRoleById) => Task.FromResult(new PeerRoleRow { Id = 9, OwnerUserId = 5, Name = "Helpdesk" }),
			nameof(IPeerRolesController.GetModuleGroupsList) => Task.FromResult(Groups()),
			nameof(IPeerRolesController.GetPeerRoleModules) => Task.FromResult(new[] { new PeerRoleModuleUi { PageControlName = "mail", AccessType = 22 } }),
			_ => throw new InvalidOperationException(name)
		});

		var cut = context.Render<PeerRoleEdit>();

		cut.WaitForAssertion(() => Assert.Contains("Mailboxes", cut.Markup));
		var ticks = cut.FindAll("tbody input[type=checkbox]").Select(box => box.HasAttribute("checked")).ToArray();
		Assert.Equal(new[] { true, true, true, false }, ticks);
	}
}
