using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NodaTime;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.ManageEngineSdp;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// ManageEngine SDP sign-in: the authorization address is built on the policy's accounts server with the
/// organization's client id, the caller's ids as state and the portal's callback; a refresh token is asked
/// for only when one is stored (or kept), and a failed exchange of the code is an error.
/// </summary>
public class ManageEngineSdpServiceTests
{
	private static (ManageEngineSdpService, OrganizationServiceFakes) Service(OrganizationGeneralSettings settings, bool tokenValid)
	{
		var admin = new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", admin)
			.On("GetUserRoleById", UserRole.Administrator)
			.On("GetUserSettings", new UserSettings
			{
				UserId = 1, SettingsName = UserSettings.MANAGE_ENGINE_SDP_POLICY,
				SettingsArray = [[UserSettings.MANAGE_ENGINE_SDP_POLICY_ACCCOUNTS_SERVER_URL, "https://accounts.example.com/"]]
			})
			.On("GetOrganizationGeneralSettingsExtended", settings)
			.On("VerifyManageEngineSdpClientRefreshToken", tokenValid)
			.On("CompleteManageEngineSdpAuthorization", false);
		var (authorized, _) = SignedIn(fakes.Provider, Claims(admin, PeerPermContext.Admin));
		return (new ManageEngineSdpService(fakes.Provider, new UserSettingsService(fakes.Provider, authorized, null!)), fakes);
	}

	// The nonce that the sign-in's start kept in the browser's cookie.
	private static string Nonce(HttpContext start) => start.Response.Headers.SetCookie.ToString().Split(';')[0].Split('=')[1];

	// The callback, reached with the state of the sign-in's address and the browser's cookies.
	private static async Task<DefaultHttpContext> Callback(string url, string cookies)
	{
		var context = Request();
		context.Request.QueryString = new QueryString("?code=abc&state=" + url.Split("&state=")[1].Split('&')[0]);
		context.Request.Headers.Cookie = cookies;
		var controller = new ManageEngineSdpAuthController(null!, null!, new At(Instant.FromUtc(2026, 3, 2, 8, 0))) { ControllerContext = new ControllerContext { HttpContext = context } };
		await controller.ManageEngineSdpApiOAuth();
		return context;
	}

	[Fact]
	public async Task The_sign_in_goes_to_the_policy_accounts_server_and_a_token_is_checked_only_when_stored()
	{
		var (service, fakes) = Service(new OrganizationGeneralSettings { ManageEngineSdpClientId = "client-7" }, true);

		// The accounts server without its trailing slash, the ids and the nonce kept in the starting browser's cookie as
		// state, the callback on the portal's address.
		var start = Request();
		var url = await service.GetAuthorizationUrl(5, 6, 7, start, "https://portal.example.com");
		Assert.Equal("https://accounts.example.com/oauth/v2/auth?response_type=code&client_id=client-7&scope=SDPOnDemand.requests.ALL"
			+ $"&access_type=offline&prompt=consent&state=5,6,7,{Nonce(start)}&redirect_uri=https://portal.example.com/api/ManageEngineSdpApiOAuth/",
			url);

		// No stored token: nothing to check; a stored or kept one: valid or to be authorized again.
		Assert.Equal(ManageEngineSdpRefreshTokenState.NonExist, await service.GetRefreshTokenState(7));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "VerifyManageEngineSdpClientRefreshToken");
		Assert.Equal(ManageEngineSdpRefreshTokenState.AlreadyExist,
			await Service(new OrganizationGeneralSettings { ManageEngineSdpClientRefreshToken = "rt" }, true).Item1.GetRefreshTokenState(7));
		Assert.Equal(ManageEngineSdpRefreshTokenState.Authorize,
			await Service(new OrganizationGeneralSettings { UseExistingManageEngineSdpClientRefreshToken = true }, false).Item1.GetRefreshTokenState(7));
		Assert.Equal(ManageEngineSdpRefreshTokenState.NonExist, await Service(null!, true).Item1.GetRefreshTokenState(7));

		// The code is exchanged with the same callback address; a refused exchange is an error.
		await Assert.ThrowsAsync<ApiException>(() => service.AuthorizationProcessFinish(7, "code", "https://portal.example.com"));
		Assert.Equal("https://portal.example.com/api/ManageEngineSdpApiOAuth/", fakes.ArgsOf("CompleteManageEngineSdpAuthorization")[2]);
	}

	[Fact]
	public async Task The_callback_takes_the_state_only_in_the_browser_that_started_the_sign_in()
	{
		var (service, _) = Service(new OrganizationGeneralSettings { ManageEngineSdpClientId = "client-7" }, true);
		var start = Request();
		var url = await service.GetAuthorizationUrl(5, 6, 7, start, "https://portal.example.com");

		// Another browser, which kept no nonce, is refused before the code is kept.
		await Assert.ThrowsAsync<ApiException>(() => Callback(url, ""));

		// The starting browser goes back to the organization's general settings.
		var same = await Callback(url, ManageEngineSdpService.OAuthNonceCookie + "=" + Nonce(start));
		Assert.Equal("/" + UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings, 5, 6, 7), same.Response.Headers.Location.ToString());
	}
}
