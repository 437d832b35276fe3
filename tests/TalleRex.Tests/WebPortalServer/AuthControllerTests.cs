using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Signing in to the portal: without a login and password nothing is asked; a successful sign-in
/// puts the user and its page permissions (packed, each page once) into the cookie's claims, and the
/// current user is read back from them.
/// </summary>
public class AuthControllerTests
{
	// Keeps the principal the controller signs in.
	private class SignIns : IAuthenticationService
	{
		public ClaimsPrincipal? Principal;
		public Task<AuthenticateResult> AuthenticateAsync(HttpContext context, string? scheme) => Task.FromResult(AuthenticateResult.NoResult());
		public Task ChallengeAsync(HttpContext context, string? scheme, AuthenticationProperties? properties) => Task.CompletedTask;
		public Task ForbidAsync(HttpContext context, string? scheme, AuthenticationProperties? properties) => Task.CompletedTask;
		public Task SignOutAsync(HttpContext context, string? scheme, AuthenticationProperties? properties) => Task.CompletedTask;

		public Task SignInAsync(HttpContext context, string? scheme, ClaimsPrincipal principal, AuthenticationProperties? properties)
		{
			Principal = principal;
			return Task.CompletedTask;
		}
	}

	private static AuthController Controller(IProxyProvider proxies, HttpContext context, SignIns signIns, MemoryCache? cache = null)
	{
		context.RequestServices = new ServiceCollection().AddSingleton<IAuthenticationService>(signIns).BuildServiceProvider();
		var accessor = new HttpContextAccessor { HttpContext = context };
		cache ??= new MemoryCache(new MemoryCacheOptions());
		return new AuthController(proxies, new CurrentUserTokenVault(accessor, cache), new AuthorizedUserProvider(accessor, proxies), null!, new CacheService(cache))
		{
			ControllerContext = new ControllerContext { HttpContext = context },
		};
	}

	[Fact]
	public async Task A_successful_sign_in_puts_the_user_and_its_permissions_into_the_claims_it_is_read_back_from()
	{
		var fakes = new OrganizationServiceFakes().On("Login", new AuthResult
		{
			Result = AuthResultCode.Success, UserName = "alice", UserId = 5, EffectiveUserId = 9, OwnerId = 9, Role = UserRole.User,
			IsPeer = true, PeerRoleId = 3, AccountType = 4, AuthToken = "token",
			Permissions = [new() { PageControlName = "SpaceExchangeServer.MAILBOXES", AccessType = 3 },
				new() { PageControlName = "SpaceExchangeServer.MAILBOXES", AccessType = 15 }, new() { PageControlName = "Home", AccessType = 1 }],
		});

		// No password: refused without asking the Enterprise Server.
		var signIns = new SignIns();
		Assert.Equal(AuthResultCodeUi.BadParams, (await Controller(fakes.Provider, Request(), signIns).Login(new AuthLoginUi { Login = "alice" })).Result);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "Login");

		await Controller(fakes.Provider, Request(), signIns).Login(new AuthLoginUi { Login = "alice", Password = "pw" });

		// The user as the next request reads it from the cookie.
		var signedIn = Request();
		signedIn.User = signIns.Principal!;
		var user = await Controller(fakes.Provider, signedIn, new SignIns()).CurrentUserInfo();
		Assert.True(user.IsAuthenticated);
		Assert.Equal(("alice", 5, 9, 9, true, 3, 4), (user.UserName, user.UserId, user.EffectiveUserId, user.OwnerId, user.IsPeer, user.PeerRoleId, user.AccountType));
		Assert.Equal(UserRoleUi.Customer, user.Role);
		// The first row of a page counts.
		Assert.Equal(new Dictionary<string, RoleAccessTypeUi> { ["SpaceExchangeServer.MAILBOXES"] = RoleAccessTypeUi.Edit, ["Home"] = RoleAccessTypeUi.View }, user.Permissions);

		// A failed sign-in signs nobody in.
		var failed = new SignIns();
		await Controller(new OrganizationServiceFakes().On("Login", new AuthResult { Result = AuthResultCode.InvalidLoginPassword }).Provider, Request(), failed)
			.Login(new AuthLoginUi { Login = "alice", Password = "bad" });
		Assert.Null(failed.Principal);
	}

	[Fact]
	public async Task Each_signed_in_user_gets_the_favicon_of_its_own_branding()
	{
		var favicons = new Dictionary<string, string> { ["alice"] = "data:image/png;base64,AQ==", ["bob"] = "data:image/png;base64,Ag==" };
		var signedIn = "alice";
		var fakes = new OrganizationServiceFakes().On("GetBrandingPolicy", new UserSettings());
		fakes.Table["GetCurrentUserBrandingPolicy"] = _ => new UserSettings { SettingsArray = [[UserSettings.BRANDING_POLICY_FAVICON_IMAGEDATA, favicons[signedIn]]] };
		var cache = new MemoryCache(new MemoryCacheOptions());

		async Task<byte[]> Favicon(string name)
		{
			signedIn = name;
			var result = await Controller(fakes.Provider, Request(new Claim(ClaimTypes.Name, name)), new SignIns(), cache).Favicon();
			return ((FileContentResult)result).FileContents;
		}

		Assert.Equal([1], await Favicon("alice"));
		Assert.Equal([2], await Favicon("bob"));
	}
}
