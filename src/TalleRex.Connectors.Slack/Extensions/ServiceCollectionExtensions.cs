/*
 * Registers the Slack connector: its options, a named HTTP client, and one shared connector
 * instance resolved as ISaaSConnector.
 */
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Slack.Configuration;

namespace TalleRex.Connectors.Slack.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddSlackConnector(this IServiceCollection services)
    {
        services.AddOptions<SlackOptions>();
        // nameof gives this client the name "Slack".
        services.AddHttpClient(nameof(Slack));
        services.AddSingleton<ISaaSConnector, SlackConnector>();
        return services;
    }
}
