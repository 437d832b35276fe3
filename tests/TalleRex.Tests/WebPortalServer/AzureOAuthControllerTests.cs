using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using Microsoft.Net.Http.Headers;
using NodaTime;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A tenant app's sign-in answer is sent back to the page its state names (the Azure settings or the
/// Microsoft 365 backup settings of the organization), with a short-lived cookie that keys the
/// posted answer in the session; a state naming no known flow gets no redirect.
/// </summary>
public class AzureOAuthControllerTests
{
	private static readonly Instant Now = Instant.FromUtc(2026, 3, 2, 8, 0);

	private static async Task<(string? Location, SetCookieHeaderValue? Cookie, ISession Session)> Answer(string state)
	{
		var context = Request();
		context.Request.PathBase = "/portal";
		context.Request.Form = new FormCollection(new Dictionary<string, StringValues> { ["code"] = "abc", ["state"] = state });
		var controller = new AzureOAuthController(null!, null!, new At(Now)) { ControllerContext = new ControllerContext { HttpContext = context } };

		await controller.TenantAppOAuth();

		string? location = context.Response.Headers.Location;
		var cookie = context.Response.Headers.SetCookie.Select(c => SetCookieHeaderValue.Parse(c)).SingleOrDefault();
		return (location, cookie, context.Session);
	}

	[Fact]
	public async Task The_state_names_the_page_to_return_to_and_the_cookie_keys_the_posted_answer()
	{
		var (location, cookie, session) = await Answer("bprt|40|12|7");
		Assert.Equal("/portal/organizations/azure/azure-settings?userId=7&packageId=12&orgItemId=40", location);
		Assert.Equal("BprtOAuthSession", cookie!.Name.Value);
		Assert.Equal(Now.ToDateTimeOffset().AddSeconds(60), cookie.Expires);
		Assert.Equal("code=abc&state=bprt|40|12|7", session.GetString(cookie.Value.Value!));

		// Without package and user, the organization alone.
		Assert.Equal("/portal/organizations/azure/azure-settings?orgItemId=40", (await Answer("bprt|40")).Location);

		// The backup flow: the action, in any case, adds its flag; an unknown one adds none.
		var backup = await Answer("m365backup|40|TakeoverConfirmed");
		Assert.Equal("/portal/organizations/microsoft-365/backup/settings?orgItemId=40&takeoverConfirmed=1", backup.Location);
		Assert.Equal("M365BackupOAuthSession", backup.Cookie!.Name.Value);
		Assert.Equal("/portal/organizations/microsoft-365/backup/settings?orgItemId=40&enrolNotifications=1", (await Answer("m365backup|40|notify")).Location);
		Assert.Equal("/portal/organizations/microsoft-365/backup/settings?orgItemId=40", (await Answer("m365backup|40|other")).Location);

		// No organization, or no known flow: no redirect and no cookie.
		foreach (var unknown in new[] { "bprt", "other|40" })
		{
			var (none, noCookie, _) = await Answer(unknown);
			Assert.Null(none);
			Assert.Null(noCookie);
		}
	}

	[Fact]
	public async Task The_partner_sign_in_answer_is_taken_only_with_the_nonce_the_browser_kept()
	{
		async Task<DefaultHttpContext> Partner(string cookies)
		{
			var context = Request();
			context.Request.Form = new FormCollection(new Dictionary<string, StringValues> { ["code"] = "abc", ["state"] = "5|n1" });
			context.Request.Headers.Cookie = cookies;
			await new AzureOAuthController(null!, null!, new At(Now)) { ControllerContext = new ControllerContext { HttpContext = context } }.AzureOAuth();
			return context;
		}

		// The state names user 5 and nonce n1: a browser that kept no such nonce is refused.
		await Assert.ThrowsAsync<ApiException>(() => Partner(""));
		await Assert.ThrowsAsync<ApiException>(() => Partner(AzureCspPolicyService.OAuthNonceCookie + "=n2"));

		// The browser that kept it goes back to the policy page with the answer kept.
		Assert.StartsWith("/", (await Partner(AzureCspPolicyService.OAuthNonceCookie + "=n1")).Response.Headers.Location.ToString());
	}
}
