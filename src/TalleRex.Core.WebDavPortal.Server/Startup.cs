/*
 * Registers every service the WebDAV portal server needs: authentication, CORS, MVC and Razor
 * Pages, session, application services, proxy controllers, localization, validation, telemetry, a
 * hosted background service and data protection. ConfigureServices is an IServiceCollection
 * extension that receives the configuration, and GetKeyRingPath picks where data-protection keys
 * live.
 */
using System;
using System.IO;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.HostedServices;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebDavPortal.Server.StartupExtensions;
using TalleRex.EnterpriseServer.ClientBuiltin.DependencyInjection;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Server;

public static class Startup
{
	public static void ConfigureServices(
		this IServiceCollection services,
		IConfiguration configuration)
	{
		services.AddEsClient();
		services.AddCynedexAuth(configuration);
		services.AddCynedexCors(configuration);
		services.AddCynedexControllersWithViews();
		services.AddRazorPages();
		services.AddDistributedMemoryCache();
		services.AddCynedexSession();
		services.AddCynedexServices(configuration);
		services.AddMemoryCache();
		services.AddScoped<PortalAddressService>();
		services.AddScoped<ITicketsFeature, TicketsFeature>();
		services.AddCynedexProxyControllers();
		services.AddCynedexLocalization();
		services.AddCynedexValidation();
		services.AddHttpClient();
		ClientAuditLogPolicy.AddClientAuditLogRateLimit(services);
		// Keys are persisted to disk so that cookies and other protected payloads stay decryptable
		// across process restarts.
		services.AddDataProtection().PersistKeysToFileSystem(new DirectoryInfo(GetKeyRingPath("TalleRex.Core.WebDavPortal.Server.Keys")));
		// Response header injection is off, so Application Insights adds no request-context
		// headers to responses.
		services.AddApplicationInsightsTelemetry(options => options.RequestCollectionOptions.InjectResponseHeaders = false);
		services.AddHostedService<HostedService>();
		services.AddSingleton<TalleRex.Base.Common.CacheService>();
		services.AddSingleton<WebDavPortalInstanceRegistration>();
		services.Configure<RazorPagesOptions>(options => options.RootDirectory = "/Pages");
	}

	/// <summary>
	/// The shared HOME path is used only when WEBSITE_SITE_NAME is set and HOME is non-empty;
	/// otherwise a folder under the temp path is used. Example: locally, localFolderName X gives
	/// &lt;temp&gt;/X. With HOME=/home on Azure it gives /home/ASP.NET/DataProtection-Keys, and
	/// localFolderName is ignored.
	/// </summary>
	private static string GetKeyRingPath(string localFolderName)
	{
		var homeDir = Environment.GetEnvironmentVariable("HOME");
		var isAzure = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBSITE_SITE_NAME"));

		if (!isAzure || string.IsNullOrEmpty(homeDir))
		{
			return Path.Combine(Path.GetTempPath(), localFolderName);
		}
		return Path.Combine(homeDir, "ASP.NET", "DataProtection-Keys");
	}
}
