using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.System;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Links that leave the portal (here the SMTP sign-in's redirect address) start with the portal
/// address saved in the account settings, without its trailing slash, or with the request's own
/// origin when that setting can't be read.
/// </summary>
public class PortalAddressTests
{
	private static async Task<string> RedirectAddress(string portalUrl)
	{
		// The Enterprise Server's system settings: the account settings hold the portal address, or fail to load.
		var server = new OrganizationServiceFakes();
		server.Table["GetSystemSettings"] = args => (string)args[0] != SystemSettings.AccountSettings ? new SystemSettings()
			: portalUrl == null ? throw new InvalidOperationException("no settings") : new SystemSettings { ["PortalUrl"] = portalUrl };
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>().WithWebHostBuilder(host => host.ConfigureServices(services =>
			services.AddSingleton(new esSystem(server.Of<ISystemController>(), null, null, null))));
		using IServiceScope scope = factory.Services.CreateScope();
		var http = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
		http.Request.Scheme = "https";
		http.Request.Host = new HostString("host.example.test");
		var controller = ActivatorUtilities.CreateInstance<SystemSettingsSmtpController>(scope.ServiceProvider);
		controller.ControllerContext = new ControllerContext { HttpContext = http };

		string url = await controller.GetAuthProcessStartUrl(new SmtpServerSettingsModel());
		return Uri.UnescapeDataString(url.Split("&redirect_uri=")[1].Split('&')[0]);
	}

	[Fact]
	public async Task The_saved_portal_address_leads_and_the_request_origin_stands_in_when_it_cannot_be_read()
	{
		Assert.Equal("https://portal.example.test/api/SmtpOAuthV2/", await RedirectAddress(" https://portal.example.test/ "));
		Assert.Equal("https://host.example.test/api/SmtpOAuthV2/", await RedirectAddress(null));
	}
}
