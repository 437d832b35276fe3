/*
 * Registers the portal's application services: the WebDAV configuration section as a singleton,
 * reflection-discovered scoped and singleton types, a SQL Server distributed cache, and two
 * telemetry initializers. It also adds the proxy provider, a system clock, and the signature
 * add-in token validator and mailbox services.
 */
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Caching.SqlServer;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.WebDav.Core.Config.WebConfigSections.Core;
using TalleRex.Core.WebDavPortal.Server.Security;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebDavPortal.Server;
using NodaTime;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions ;

public static class ServicesConfigurations
{
	public static void AddCynedexServices(
		this IServiceCollection services, 
		IConfiguration configuration)
	{
		services.AddSingleton(configuration.GetSection(
			"WebDavExplorerConfigurationSettings").Get<WebDavConfig>());
		// Both scans look only in the assembly that defines IScopedService. Each non-interface
		// type there that implements the marker is registered under its own concrete type.
		typeof(IScopedService).Assembly.GetTypes()
			.Where(type => typeof(IScopedService).IsAssignableFrom(type)
			               && !type.IsInterface)
			.ToList()
			.ForEach(t => services.AddScoped(t));
		
		typeof(IScopedService).Assembly.GetTypes()
			.Where(type => typeof(ISingletonService).IsAssignableFrom(type)
			               && !type.IsInterface)
			.ToList()
			.ForEach(t => services.AddSingleton(t));

		services.AddDistributedSqlServerCache(options =>
		{
			// AzureConnection wins; EnterpriseServer is used only when AzureConnection is not set.
			// Cache entries go to the dbo.WebDavCache table.
			options.ConnectionString = configuration.GetConnectionString("AzureConnection") ?? configuration.GetConnectionString("EnterpriseServer");
			options.SchemaName = "dbo";
			options.TableName = "WebDavCache";
		});
        
		services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
		// Added as extra ITelemetryInitializer registrations, so each one is resolved alongside
		// any others registered under that interface.
		services.AddSingleton<Microsoft.ApplicationInsights.Extensibility.ITelemetryInitializer, ClientIpTelemetryInitializer>();

		services.AddSingleton<Microsoft.ApplicationInsights.Extensibility.ITelemetryInitializer, SensitiveUrlTelemetryInitializer>();

		services.AddSingleton<IDistributedMemoryCache, DistributedMemoryCache>();
		// Both interfaces use the DistributedMemoryCache type, but as two separate registrations
		// each interface resolves its own singleton instance.
		services.AddSingleton<IMemoryCache, DistributedMemoryCache>();
		services.AddScoped<TalleRex.Core.WebDavPortal.Server.Common.IProxyProvider, TalleRex.Core.WebDavPortal.Server.Common.ProxyProvider>();

		services.AddSingleton<DeviceAuthSessionStore>();

		services.AddSingleton<IClock>(SystemClock.Instance);

		// The factory runs on first resolution, so the validator is built from configuration then
		// rather than at registration.
		services.AddSingleton(_ => SignatureAddinTokenValidator.FromConfiguration(configuration));

		services.AddSingleton<SignatureAddinMailboxAccessCache>();
		services.AddScoped<ISignatureAddinMailboxDirectory, ProxySignatureAddinMailboxDirectory>();
		services.AddScoped<SignatureAddinMailboxResolver>();
	}
}
