using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Microsoft.Extensions.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Azure Resource Manager client slice for 'TalleRex.Providers.Azure.Databases' (MySQL, PostgreSQL, Cosmos DB).
/// </summary>
public class AzureRestApiClientDatabases(
    string tenantId,
    string subscriptionId,
    string tenantApplicationId,
    string tenantApplicationSecret,
    IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    /// <summary>
    /// Each database provider has its own api-version; firewall-rule calls reuse the server's
    /// version so both share one response contract.
    /// </summary>
    private const string ApiVersionMySql = "2023-12-30";
    private const string ApiVersionPostgreSql = "2024-08-01";
    private const string ApiVersionCosmos = "2024-11-15";

    /// <summary>
    /// Retrieves all MySQL flexible servers in the subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureMySqlServerItem"/>.</returns>
    public AzureMySqlServerItem[] GetMySqlFlexibleServers()
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzureMySqlServers>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.DBforMySQL/flexibleServers?api-version={ApiVersionMySql}",
            "application/json", headerParameters)).Result;
        // A null response yields null although the return type is a non-nullable array, so callers
        // must check for null.
        return result?.Items;
    }

    /// <summary>
    /// Retrieves the firewall rules on a MySQL flexible server.
    /// </summary>
    /// <param name="resourceGroupName">Resource group name.</param>
    /// <param name="serverName">MySQL flexible server name.</param>
    /// <returns>Array of <see cref="AzureDbFirewallRuleItem"/>.</returns>
    public AzureDbFirewallRuleItem[] GetMySqlFlexibleServerFirewallRules(string resourceGroupName, string serverName)
    {
        var headerParameters = GetRequiredHeaders();
        // The resource group and server names are inserted unescaped into the path, so they must
        // already be valid ARM segment names.
        var result = Task.Run(async () => await RequestManager.Get<AzureDbFirewallRules>(
            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.DBforMySQL/flexibleServers/{serverName}/firewallRules?api-version={ApiVersionMySql}",
            "application/json", headerParameters)).Result;
        // Firewall rules for MySQL and PostgreSQL share one model type, so both provider responses
        // must fit its shape.
        return result?.Items;
    }

    /// <summary>
    /// Retrieves all PostgreSQL flexible servers in the subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzurePostgreSqlServerItem"/>.</returns>
    public AzurePostgreSqlServerItem[] GetPostgreSqlFlexibleServers()
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzurePostgreSqlServers>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.DBforPostgreSQL/flexibleServers?api-version={ApiVersionPostgreSql}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }

    /// <summary>
    /// Retrieves the firewall rules on a PostgreSQL flexible server.
    /// </summary>
    /// <param name="resourceGroupName">Resource group name.</param>
    /// <param name="serverName">PostgreSQL flexible server name.</param>
    /// <returns>Array of <see cref="AzureDbFirewallRuleItem"/>.</returns>
    public AzureDbFirewallRuleItem[] GetPostgreSqlFlexibleServerFirewallRules(string resourceGroupName, string serverName)
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzureDbFirewallRules>(
            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.DBforPostgreSQL/flexibleServers/{serverName}/firewallRules?api-version={ApiVersionPostgreSql}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }

    /// <summary>
    /// Retrieves all Cosmos DB database accounts in the subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureCosmosDbAccountItem"/>.</returns>
    public AzureCosmosDbAccountItem[] GetCosmosDbAccounts()
    {
        var headerParameters = GetRequiredHeaders();
        // Cosmos DB accounts are listed across the whole subscription; no resource-group filter is
        // applied.
        var result = Task.Run(async () => await RequestManager.Get<AzureCosmosDbAccounts>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.DocumentDB/databaseAccounts?api-version={ApiVersionCosmos}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }
}
