/*
 * Registers the Adobe connector with dependency injection: its options, two named HTTP clients, a
 * token service built on the "AdobeTokenService" client, and the connector itself as an
 * ISaaSConnector, all as singletons.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Adobe.Configuration;
using TalleRex.Connectors.Adobe.Services;
using TalleRex.Connectors.Base;

namespace TalleRex.Connectors.Adobe.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddAdobeConnector(this IServiceCollection services)
    {
        services.AddOptions<AdobeOptions>();
        services.AddHttpClient("AdobeTokenService");
        services.AddHttpClient("Adobe");

        // The factory passes the named client explicitly, and as a singleton the service's
        // per-client-id token cache is shared by every caller.
        services.AddSingleton(sp =>
        {
            var httpFactory = sp.GetRequiredService<IHttpClientFactory>();
            var options = sp.GetRequiredService<IOptions<AdobeOptions>>();
            return new AdobeTokenService(httpFactory.CreateClient("AdobeTokenService"), options);
        });
        services.AddSingleton<ISaaSConnector, AdobeConnector>();
        return services;
    }
}
