/*
 * Registers the Zoom connector for dependency injection: Zoom options, two named HTTP clients, a
 * singleton token service that uses the token client, and ZoomConnector as the singleton
 * ISaaSConnector.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Zoom.Configuration;
using TalleRex.Connectors.Zoom.Services;

namespace TalleRex.Connectors.Zoom.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddZoomConnector(this IServiceCollection services)
    {
        services.AddOptions<ZoomOptions>();
        services.AddHttpClient("ZoomTokenService");
        services.AddHttpClient("Zoom");

        // A factory lambda hands the token service the client named for token requests. Because it
        // is a singleton, every consumer shares one token cache.
        services.AddSingleton<ZoomTokenService>(sp =>
            new ZoomTokenService(
                sp.GetRequiredService<IHttpClientFactory>().CreateClient("ZoomTokenService"),
                sp.GetRequiredService<IOptions<ZoomOptions>>()));

        services.AddSingleton<ISaaSConnector, ZoomConnector>();
        return services;
    }
}
