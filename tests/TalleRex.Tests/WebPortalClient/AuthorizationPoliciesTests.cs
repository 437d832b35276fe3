using System.Net;
using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The policies the client's Program registers, under the names its Authorize component hands AuthorizeView.</summary>
public class AuthorizationPoliciesTests
{
	[Fact]
	public async Task EditRight_PassesTheWritePolicyButNotTheExecuteOne()
	{
		// The peer's role grants Edit (View | Edit) on the Exchange mailboxes page.
		var server = new FakeServer(HttpStatusCode.OK, """
			{"IsAuthenticated":true,"UserName":"ann","IsPeer":true,"PeerRoleId":5,"Permissions":{"SpaceExchangeServer.mailboxes":3}}
			""");
		// Not a bUnit context: its stand-in authorization service would take the place of the client's.
		await using var js = new BunitContext();
		var services = new ServiceCollection().AddLogging();
		Program.AddServices(services, "http://portal.test/");
		services.AddSingleton(js.JSInterop.JSRuntime);
		services.AddSingleton<NavigationManager>(new TestNavigation());
		services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		services.AddSingleton<Core.WebPortal.Client.ApiProxies.IHttpClientFactory>(server);
		await using var provider = services.BuildServiceProvider();
		var authorization = provider.GetRequiredService<IAuthorizationService>();
		var perm = PeerPerm.SpaceExchangeServerMailboxes;

		// Authorize names the policy by the flag of its access kind: Write is Edit, Execute is Add.
		var write = await authorization.AuthorizeAsync(new ClaimsPrincipal(), perm, RoleAccessTypeUi.WriteAllowed.ToString());
		var execute = await authorization.AuthorizeAsync(new ClaimsPrincipal(), perm, RoleAccessTypeUi.ExecuteAllowed.ToString());
		var read = await authorization.AuthorizeAsync(new ClaimsPrincipal(), perm, RoleAccessTypeUi.ReadAllowed.ToString());

		Assert.True(write.Succeeded);
		Assert.False(execute.Succeeded);
		Assert.True(read.Succeeded);

		// A page of access None (the hosted organizations list) names the policy "None"; it asks for no right.
		var none = await authorization.AuthorizeAsync(new ClaimsPrincipal(), PeerPerm.SpaceExchangeServerMailboxes, RoleAccessTypeUi.None.ToString());
		Assert.True(none.Succeeded);
	}
}
