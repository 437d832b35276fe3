using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The client's AuthorizationHandler: view/edit requirements checked against the signed-in user's rights on a page.</summary>
public class AuthorizationHandlerTests
{
	[Fact]
	public async Task PeerWithExpiredLicence_KeepsViewButLosesEdit()
	{
		// The peer's role grants Edit on the Exchange mailboxes page, but its licence has expired.
		var server = new FakeServer(HttpStatusCode.OK, """
			{"IsAuthenticated":true,"UserName":"ann","IsPeer":true,"PeerRoleId":5,
			 "Permissions":{"SpaceExchangeServer.mailboxes":3},"License":{"IsExists":true,"IsExpired":true}}
			""");
		var provider = new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation());
		var handler = (IAuthorizationHandler)Activator.CreateInstance(Client("AuthorizationHandler"), provider, null, null)!;

		var view = new AuthorizationHandlerContext([Requirement("ViewRequirement")], new ClaimsPrincipal(), PeerPerm.SpaceExchangeServerMailboxes);
		var edit = new AuthorizationHandlerContext([Requirement("EditRequirement")], new ClaimsPrincipal(), PeerPerm.SpaceExchangeServerMailboxes);
		await handler.HandleAsync(view);
		await handler.HandleAsync(edit);

		Assert.True(view.HasSucceeded);
		Assert.False(edit.HasSucceeded);
	}

	// The WebDavPortal client builds a class of the same full name, so the WebPortal client's is taken from its assembly.
	private static Type Client(string name) => typeof(AuthStateProvider).Assembly.GetType("TalleRex.Core.WebPortal.Client." + name, true)!;

	private static IAuthorizationRequirement Requirement(string name) => (IAuthorizationRequirement)Activator.CreateInstance(Client(name))!;
}
