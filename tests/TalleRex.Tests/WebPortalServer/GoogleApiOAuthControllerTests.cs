using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using NodaTime;
using TalleRex.Core.WebPortal.Server.Controllers.Google;
using TalleRex.Core.WebPortal.Server.Services.Google;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Google's answer to an organization's shared-contacts sign-in is kept for the settings page only in
/// the browser that started the sign-in, whose cookie holds the nonce of the state.
/// </summary>
public class GoogleApiOAuthControllerTests
{
	private static async Task<DefaultHttpContext> Answer(string cookies)
	{
		var context = Request();
		context.Request.QueryString = new QueryString("?code=abc&state=5,12,40,n1");
		context.Request.Headers.Cookie = cookies;
		var controller = new GoogleApiOAuthController(null!, null!, new At(Instant.FromUtc(2026, 3, 2, 8, 0))) { ControllerContext = new ControllerContext { HttpContext = context } };
		await controller.GoogleApiOAuth();
		return context;
	}

	[Fact]
	public async Task The_answer_is_taken_only_with_the_nonce_the_browser_kept()
	{
		// A browser that kept no nonce, or another one, is refused before the code is kept.
		await Assert.ThrowsAsync<ApiException>(() => Answer(""));
		await Assert.ThrowsAsync<ApiException>(() => Answer(GoogleApiService.OAuthNonceCookie + "=n2"));

		// The browser that kept it goes back to the organization's general settings.
		var same = await Answer(GoogleApiService.OAuthNonceCookie + "=n1");
		Assert.Equal("/" + UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsGeneralSettings, 5, 12, 40), same.Response.Headers.Location.ToString());
	}
}
