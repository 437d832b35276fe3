/*
 * Registers the Keeper connector, its named HTTP client and its options with dependency injection.
 */
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Keeper;

namespace TalleRex.Connectors.Keeper.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddKeeperConnector(this IServiceCollection services)
    {
        // The name must match KeeperConnector.Key, which Client() passes to CreateClient.
        services.AddHttpClient(KeeperConnector.Key);
        services.AddOptions<KeeperOptions>();
        services.AddSingleton<ISaaSConnector, KeeperConnector>();
        return services;
    }
}
