using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Tests.Providers;
using static TalleRex.Tests.WebDavPortal.ScreenConnectTests;
using AuthController = TalleRex.Core.WebDavPortal.Server.Controllers.AuthController;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDAV portal's sign-in: cookie session, then the user's RDS feed sign-in kept in the cache.</summary>
public class AuthControllerTests
{
	private static (AuthController Controller, IDistributedMemoryCache Cache, Answers<IOrganizationController> Org) Controller(string feedUrl, WebDavAuthResult loginResult)
	{
		var webDavAuth = new esWebDavAuth(Answers<IWebDavAuthController>.Create(new() { ["Login"] = loginResult }, out _));
		var proxies = Answers<IProxyProvider>.Create(new() { ["get_WebDavAuth"] = webDavAuth }, out _);
		var memory = new MemoryCache(new MemoryCacheOptions());
		// The organization's plan grants remote desktop users (the quota answer as the service caches it).
		memory.Set($"RemoteAppsQuota_{loginResult.OrgItemId}", true);
		var cache = new DistributedMemoryCache(new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));
		var org = Answers<IOrganizationController>.Create(new(), out var orgCalls);
		var services = new ServiceCollection().AddLogging();
		services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie();
		var controller = new AuthController(proxies, null!, null!, null!, null!, cache, new FeedAppsConstants(new HttpContextAccessor()), org,
			new RemoteAppsQuotaService(proxies, memory), new TxtResolver("_msradc.example.com", feedUrl))
		{
			ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { RequestServices = services.BuildServiceProvider() } }
		};
		return (controller, cache, orgCalls);
	}

	[Fact]
	public async Task ExternalLogin_SignsIn_ThenKeepsTheFeedSignInOfItsOneTimeToken()
	{
		using var host = new LoopbackHost(_ => (200, "feed-cookie", "text/plain"));
		var (controller, cache, org) = Controller(host.Url + "RDWeb/Feed",
			new WebDavAuthResult { Result = WebDavAuthResultCode.Ok, UserName = "ann@example.com", AccountId = 5, OrgItemId = 7 });

		var result = await controller.Login(new LoginModel { Login = "ann@example.com", Password = "external-token", IsExternal = true });

		Assert.Equal(AuthResultCodeUi.Success, result.Result);
		Assert.Equal(host.Url + "RDWeb/Feed", cache.Get<string>("ann@example.com_FeedAppsUrl"));
		Assert.Equal("feed-cookie", cache.Get<string>("ann@example.com_FeedAppsCookie"));
		var signIn = new Uri(new Uri(host.Url), Assert.Single(host.Requests).PathAndQuery);
		Assert.Equal("/RDWeb/TalleRexFeedLogin/WebDavWebFeedLogin.aspx", signIn.AbsolutePath);
		var token = HttpUtility.ParseQueryString(signIn.Query)["token"]!;
		var call = Assert.Single(org.Calls);
		Assert.Equal(("SetExchangeAccountsRdsToken", 5, Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(token)))), (call.Name, call.Args[0], call.Args[1]));
	}

	[Fact]
	public async Task ExternalLogin_SendsTheLoginToTheFeedSignInEncoded()
	{
		using var host = new LoopbackHost(_ => (200, "feed-cookie", "text/plain"));
		var (controller, _, _) = Controller(host.Url + "RDWeb/Feed",
			new WebDavAuthResult { Result = WebDavAuthResultCode.Ok, UserName = "ann+rds@example.com", AccountId = 5, OrgItemId = 7 });

		await controller.Login(new LoginModel { Login = "ann+rds@example.com", Password = "external-token", IsExternal = true });

		var signIn = new Uri(new Uri(host.Url), Assert.Single(host.Requests).PathAndQuery);
		Assert.Equal("ann+rds@example.com", HttpUtility.ParseQueryString(signIn.Query)["login"]);
	}

	[Fact]
	public async Task Login_WithoutAPassword_IsAnInvalidModel()
	{
		var (controller, _, _) = Controller("https://rds.example.com/RDWeb/Feed", new WebDavAuthResult { Result = WebDavAuthResultCode.Ok });

		Assert.Equal(AuthResultCodeUi.InvalidModel, (await controller.Login(new LoginModel { Login = "ann@example.com" })).Result);
	}
}
