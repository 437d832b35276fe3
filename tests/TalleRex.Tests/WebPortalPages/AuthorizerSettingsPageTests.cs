using System.Net;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Documentation;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Tests.WebPortalClient;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PAM authorizer settings page (part 037): only an organization administrator (or a peer allowed them)
/// gets the settings, with the ancestors' peers to choose from; any other role sees the access-denied notice and no
/// settings are asked for.</summary>
public class AuthorizerSettingsPageTests
{
	private static (BunitContext Context, ControllerFake Policies) NewContext(UserRoleUi role)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","UserId":5}""");
		context.Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 5 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name == nameof(IUsersController.GetUserInfo)
			? Task.FromResult(new UserUi { UserId = 5, Role = role })
			: throw new InvalidOperationException(name)).Controller);
		var (policies, fake) = ControllerFake.Create<IDocumentationPoliciesController>((name, _) => name == nameof(IDocumentationPoliciesController.GetAuthorizerSettings)
			? Task.FromResult(new DocAuthorizerSettingsUi { AuthorizerPeer = [12] })
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(policies);
		context.Services.AddSingleton(ControllerFake.Create<IDocController>((name, _) => name == nameof(IDocController.GetGroupedAncestorsPeersTags)
			? Task.FromResult(new[] { new KeyValueGroup { GroupName = "Peers", Items = [new KeyValueUi { Key = "12", Value = "Bob Peer" }] } })
			: throw new InvalidOperationException(name)).Controller);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		return (context, fake);
	}

	[Fact]
	public async Task AnOrganizationAdministrator_GetsTheSettingsWithTheChosenPeer()
	{
		var (context, policies) = NewContext(UserRoleUi.OrganizationAdmin);
		await using var _ = context;

		var cut = context.Render<AuthorizerSettings>();

		cut.WaitForAssertion(() => Assert.Contains("Bob Peer", cut.Markup));
		Assert.Equal(5, Assert.Single(policies.Calls).Args[0]);
	}

	[Fact]
	public async Task AnotherRole_SeesTheDeniedNotice_AndNoSettingsAreRead()
	{
		var (context, policies) = NewContext(UserRoleUi.Customer);
		await using var _ = context;

		var cut = context.Render<AuthorizerSettings>();

		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".auth-set-notice")));
		Assert.Empty(policies.Calls);
	}
}
