/*
 * Registers the portal's services in the dependency container. Every non-interface type in the
 * assembly of IScopedService that implements it is found by reflection and added as scoped. The
 * other services are singletons shared by all requests. A named HttpClient for the telemetry relay
 * takes its base address from configuration.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Telemetry;
using TalleRex.Core.WebPortal.Shared;
using NodaTime;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace TalleRex.Core.WebPortal.Server.Configurations
{
    public static class ServicesConfigurations
    {
        public static void AddCynedexServices(this IServiceCollection services)
        {
            // Dynamic registration of scoped services
            typeof(IScopedService)
                .Assembly
                .GetTypes()
                .Where(type => typeof(IScopedService).IsAssignableFrom(type) && !type.IsInterface)
                .ToList()
                .ForEach(t => services.AddScoped(t));

            // Other services
            services.AddSingleton<CacheService>();
            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
            services.AddSingleton<ICurrentUserTokenVault, CurrentUserTokenVault>();
            services.AddSingleton<IProxyProvider, ProxyProvider>();
            services.AddSingleton<ServerFileService>();
            services.AddSingleton<PhoneNumberFormattingHelper>();
            services.AddSingleton<IClock>(SystemClock.Instance);

            // Telemetry relay services
            services.AddSingleton<TelemetrySubscriptionManager>();
            services.AddSingleton<TelemetrySettingsProvider>();
            services.AddSingleton<TelemetryTokenService>();
            services.AddSingleton<TelemetryRelayClient>();
            // This delegate runs each time a "TelemetryRelay" client is created, so a missing
            // EnterpriseServerUrl throws at that point, not at startup.
            services.AddHttpClient("TelemetryRelay", (sp, client) =>
            {
                var config = sp.GetRequiredService<IConfiguration>();
                var baseUrl = config["EnterpriseServerUrl"]
                    ?? throw new InvalidOperationException("EnterpriseServerUrl not configured");
                client.BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/");
                // There is no client-side timeout, so a call ends only when the server responds or
                // the caller cancels.
                client.Timeout = Timeout.InfiniteTimeSpan;
            });
        }
    }
}
