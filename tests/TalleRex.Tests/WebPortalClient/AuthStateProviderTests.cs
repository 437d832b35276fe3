using System.Net;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>AuthStateProvider: who the portal takes the user to be, from the server's current-user info.</summary>
public class AuthStateProviderTests
{
	private static AuthStateProvider Provider(FakeServer server) =>
		new(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation());

	[Fact]
	public async Task SignedInUser_BecomesAnIdentityWithTheServersClaims()
	{
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","Claims":{"role":"Admin"}}""");

		var user = (await Provider(server).GetAuthenticationStateAsync()).User;

		Assert.True(user.Identity!.IsAuthenticated);
		Assert.Equal("ann", user.Identity.Name);
		Assert.Equal("Admin", user.FindFirst("role")!.Value);
		Assert.EndsWith("api/Auth/CurrentUserInfo", server.Requests.Single().RequestUri!.ToString());
	}

	[Fact]
	public async Task OnlyAnAuthenticatedUser_IsKept()
	{
		var signedIn = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann"}""");
		var anonymous = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":false}""");
		var a = Provider(signedIn);
		var b = Provider(anonymous);

		await a.GetCurrentUser(); await a.GetCurrentUser();
		await b.GetCurrentUser(); await b.GetCurrentUser();

		Assert.Single(signedIn.Requests);
		Assert.Equal(2, anonymous.Requests.Count);
		Assert.False((await b.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
	}

	[Fact]
	public async Task LoginWithoutPassword_FailsWithoutAskingTheServer()
	{
		var server = new FakeServer(HttpStatusCode.OK, "{}");

		var result = await Provider(server).Login(new AuthLoginUi { Login = "ann", Password = "" });

		Assert.Equal(AuthResultCodeUi.Error, result.Result);
		Assert.Empty(server.Requests);
	}

	[Fact]
	public async Task AFailedRequest_IsNotKept_SoTheSignedInUserIsFoundOnTheNextAsk()
	{
		var provider = new AuthStateProvider(new AuthProxy(new DownOnceServer(), new TestNavigation()), null!, null!, new TestNavigation());

		Assert.False((await provider.GetAuthenticationStateAsync()).User.Identity!.IsAuthenticated);
		Assert.Equal("ann", (await provider.GetAuthenticationStateAsync()).User.Identity!.Name);
	}

	/// <summary>Cannot be reached on the first request; answers a signed-in user after that.</summary>
	private sealed class DownOnceServer : HttpMessageHandler, TalleRex.Core.WebPortal.Client.ApiProxies.IHttpClientFactory
	{
		private bool _down = true;

		public HttpClient CreateClient() => new(this, false) { BaseAddress = new Uri("http://portal.test/") };

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			if (_down)
			{
				_down = false;
				throw new HttpRequestException("refused");
			}
			return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("""{"IsAuthenticated":true,"UserName":"ann"}""") });
		}
	}
}
