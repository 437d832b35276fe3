using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using NodaTime;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The tenant admin's sign-in answer (its state is organization|package|mode|tenant|admin|user) is
/// kept in the session for the settings page, its mode in a secure cookie for thirty seconds, and the
/// browser is sent back to that organization's Microsoft 365 settings.
/// </summary>
public class OAuthControllerTests
{
	[Fact]
	public async Task The_answer_is_kept_and_the_browser_goes_back_to_the_organization_of_the_state()
	{
		var now = Instant.FromUtc(2026, 3, 2, 10, 0, 0);
		var context = Request();
		context.Request.PathBase = "/portal";
		context.Request.Form = new FormCollection(new Dictionary<string, StringValues>
		{
			["code"] = "abc",
			["state"] = "12|34|Connect|tenant-1|admin|56",
		});
		var controller = new OAuthController(null!, null!, new At(now)) { ControllerContext = new ControllerContext { HttpContext = context } };

		await controller.TenantAdminOAuth();

		// Organization 12 of package 34, for user 56.
		Assert.Equal("/portal/" + UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsO365Settings, userId: 56, packageId: 34, orgItemId: 12),
			context.Response.Headers.Location.ToString());
		// The whole answer for the settings page to finish with.
		Assert.Equal("code=abc&state=12|34|Connect|tenant-1|admin|56", context.Session.GetString(AzureSettingsModel.TenantAdminOAuthKey));
		// The mode, in a secure cookie that ends thirty seconds from now.
		var cookie = context.Response.Headers.SetCookie.ToString();
		Assert.StartsWith(AzureSettingsModel.TenantAdminOAuthKey + "=Connect;", cookie);
		Assert.Contains("expires=" + now.ToDateTimeOffset().AddSeconds(30).ToString("R"), cookie);
		Assert.Contains("secure", cookie);
	}
}
