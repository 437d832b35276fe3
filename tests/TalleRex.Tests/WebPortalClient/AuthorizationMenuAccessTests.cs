using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Tests.WebPortalPages;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The client's AuthorizationHandler (053), for the menus that need no page right: policies, hosting plans and
/// peer roles are an administrator's; a reseller has them unless the policy hides them from resellers, and peer roles
/// are a provider's too.</summary>
public class AuthorizationMenuAccessTests
{
	[Fact]
	public async Task AResellersMenus_FollowWhatThePolicyHides()
	{
		// Role 2 is a reseller; the policy hides the policies menu from resellers, not the hosting plans.
		var (policies, _) = ControllerFake.Create<ITalleRexPoliciesController>((_, _) => Task.FromResult(true));
		var (profiles, _) = ControllerFake.Create<ITalleRexAccountProfilePoliciesController>((_, _) => Task.FromResult(false));
		var reseller = Handler("""{"IsAuthenticated":true,"UserName":"rex","Role":2}""", policies, profiles);

		Assert.False(await Passes(reseller, "AccessToPoliciesRequirement"));
		Assert.True(await Passes(reseller, "AccessToHostingPlansRequirement"));
	}

	[Fact]
	public async Task PeerRoles_AreAProvidersButNotACustomers()
	{
		var (policies, _) = ControllerFake.Create<ITalleRexPoliciesController>((name, _) => throw new InvalidOperationException(name));
		var (profiles, _) = ControllerFake.Create<ITalleRexAccountProfilePoliciesController>((name, _) => throw new InvalidOperationException(name));
		var provider = Handler("""{"IsAuthenticated":true,"UserName":"pat","Role":6}""", policies, profiles);
		var customer = Handler("""{"IsAuthenticated":true,"UserName":"cid","Role":3}""", policies, profiles);

		Assert.True(await Passes(provider, "AccessToPeerRolesRequirement"));
		Assert.False(await Passes(provider, "AccessToPoliciesRequirement"));
		Assert.False(await Passes(customer, "AccessToPeerRolesRequirement"));
	}

	private static IAuthorizationHandler Handler(string currentUser, ITalleRexPoliciesController policies, ITalleRexAccountProfilePoliciesController profiles)
	{
		var auth = new AuthStateProvider(new AuthProxy(new FakeServer(HttpStatusCode.OK, currentUser), new TestNavigation()), null!, null!, new TestNavigation());
		return (IAuthorizationHandler)Activator.CreateInstance(Client("AuthorizationHandler"), auth, policies, profiles)!;
	}

	private static async Task<bool> Passes(IAuthorizationHandler handler, string requirement)
	{
		var context = new AuthorizationHandlerContext([(IAuthorizationRequirement)Activator.CreateInstance(Client(requirement))!], new ClaimsPrincipal(), null);
		await handler.HandleAsync(context);
		return context.HasSucceeded;
	}

	// The WebDavPortal client builds classes of the same full names, so the WebPortal client's are taken from its assembly.
	private static Type Client(string name) => typeof(AuthStateProvider).Assembly.GetType("TalleRex.Core.WebPortal.Client." + name, true)!;
}
