using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.DocuSign.Configuration;
using TalleRex.Connectors.DocuSign.Services;

namespace TalleRex.Connectors.DocuSign.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the DocuSign connector and its services as singletons.
    ///
    /// Token requests and account discovery each get their own named HTTP client,
    /// alongside the one for the connector itself.
    /// </summary>
    public static IServiceCollection AddDocuSignConnector(this IServiceCollection services)
    {
        // Only registers the options type; nothing binds them to configuration, so defaults apply
        // unless configured elsewhere.
        services.AddOptions<DocuSignOptions>();
        services.AddHttpClient("DocuSignTokenService");
        services.AddHttpClient("DocuSignAccountContextService");
        services.AddHttpClient("DocuSign");

        // The client is created once and held for the life of the singleton, so this service keeps
        // the same handler and does not pick up handler rotation.
        services.AddSingleton(sp => new DocuSignTokenService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("DocuSignTokenService"),
            sp.GetRequiredService<Microsoft.Extensions.Options.IOptions<DocuSignOptions>>(),
            sp.GetRequiredService<Microsoft.Extensions.Logging.ILogger<DocuSignTokenService>>()));

        services.AddSingleton(sp => new DocuSignAccountContextService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("DocuSignAccountContextService"),
            sp.GetRequiredService<Microsoft.Extensions.Options.IOptions<DocuSignOptions>>()));

        // The connector is registered against the ISaaSConnector interface, so it can be resolved
        // alongside other connectors registered the same way.
        services.AddSingleton<Base.ISaaSConnector, DocuSignConnector>();

        return services;
    }
}
