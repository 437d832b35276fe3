/*
 * Registers the Google connector with dependency injection: bound options, two named HTTP clients,
 * a singleton token service and the connector itself.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Google.Configuration;
using TalleRex.Connectors.Google.Services;

namespace TalleRex.Connectors.Google.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddGoogleConnector(this IServiceCollection services)
    {
        services.AddOptions<GoogleOptions>();

        // Separate named clients for the token endpoint and for the data APIs.
        services.AddHttpClient("GoogleTokenService");
        services.AddHttpClient("Google");

        // Built by hand so the token service gets the "GoogleTokenService" named client rather
        // than a default one. As a singleton, its token cache and per-key gates are shared by
        // every caller.
        services.AddSingleton(sp => new GoogleTokenService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("GoogleTokenService"),
            sp.GetRequiredService<IOptions<GoogleOptions>>(),
            sp.GetRequiredService<Microsoft.Extensions.Logging.ILogger<GoogleTokenService>>()));

        services.AddSingleton<ISaaSConnector, GoogleConnector>();

        return services;
    }
}
