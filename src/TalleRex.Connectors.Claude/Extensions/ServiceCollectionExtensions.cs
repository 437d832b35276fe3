using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using TalleRex.Connectors.Claude.Configuration;
using TalleRex.Connectors.Claude.Services;

namespace TalleRex.Connectors.Claude.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the Claude connector and its organization context service as singletons, each with its own named
    /// HTTP client, as the other connectors are registered.
    /// </summary>
    public static IServiceCollection AddClaudeConnector(this IServiceCollection services)
    {
        services.AddOptions<ClaudeOptions>();
        services.AddHttpClient("ClaudeOrganizationContextService");
        services.AddHttpClient(ClaudeConnector.Key);
        services.AddSingleton(sp => new ClaudeOrganizationContextService(
            sp.GetRequiredService<IHttpClientFactory>().CreateClient("ClaudeOrganizationContextService"),
            sp.GetRequiredService<IOptions<ClaudeOptions>>()));
        services.AddSingleton<Base.ISaaSConnector, ClaudeConnector>();
        return services;
    }
}
