using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Microsoft.Extensions.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Azure Resource Manager client slice for 'TalleRex.Providers.Azure.DataProtection'
/// (Backup Vaults + Backup Resource Guard protection proxies).
/// </summary>
public class AzureRestApiClientDataProtection(
    string tenantId,
    string subscriptionId,
    string tenantApplicationId,
    string tenantApplicationSecret,
    IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    /// <summary>
    /// All Backup vault and Resource Guard proxy calls share this api-version, so their models must
    /// follow the same contract.
    /// </summary>
    private const string ApiVersionDataProtection = "2024-04-01";

    /// <summary>
    /// Retrieves all Backup vaults in the subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureBackupVaultItem"/>.</returns>
    public AzureBackupVaultItem[] GetBackupVaults()
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzureBackupVaults>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.DataProtection/backupVaults?api-version={ApiVersionDataProtection}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }

    /// <summary>
    /// Retrieves a single Backup vault.
    /// </summary>
    /// <param name="resourceGroupName">Resource group name.</param>
    /// <param name="vaultName">Backup vault name.</param>
    /// <returns>The <see cref="AzureBackupVaultItem"/>, or <see langword="null"/> if unavailable.</returns>
    public AzureBackupVaultItem GetBackupVault(string resourceGroupName, string vaultName)
    {
        var headerParameters = GetRequiredHeaders();
        // The item is returned directly, so a missing or unreadable vault gives null instead of an
        // empty object.
        return Task.Run(async () => await RequestManager.Get<AzureBackupVaultItem>(
            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.DataProtection/backupVaults/{vaultName}?api-version={ApiVersionDataProtection}",
            "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Retrieves the Resource Guard protection proxies configured on a vault.
    /// </summary>
    /// <param name="resourceGroupName">Resource group name.</param>
    /// <param name="vaultName">Backup vault name.</param>
    /// <returns>Array of <see cref="AzureBackupResourceGuardProxyItem"/>.</returns>
    public AzureBackupResourceGuardProxyItem[] GetBackupResourceGuardProxies(string resourceGroupName, string vaultName)
    {
        var headerParameters = GetRequiredHeaders();
        // Proxies are read per vault; listing them for every vault costs one request per vault.
        var result = Task.Run(async () => await RequestManager.Get<AzureBackupResourceGuardProxies>(
            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.DataProtection/backupVaults/{vaultName}/backupResourceGuardProxies?api-version={ApiVersionDataProtection}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }
}
