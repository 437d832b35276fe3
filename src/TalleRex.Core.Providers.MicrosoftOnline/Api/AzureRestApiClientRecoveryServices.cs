/*
 * Reads Recovery Services data for one subscription. GetVaults lists the vaults subscription-wide,
 * while GetVaultBackupConfig and GetBackupJobs address a single vault by resource group and vault
 * name. Each method blocks on an asynchronous GET through the inherited RequestManager, using
 * headers from GetRequiredHeaders.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientRecoveryServices : AzureRestApiClientBase
    {
        /// <summary>
        /// Both constants hold the same value, but they serve different endpoints. The backup jobs
        /// request reuses ApiVersionVaults, and only the vault-config request reads
        /// ApiVersionBackupConfig, so changing one does not change the other.
        /// </summary>
        private const string ApiVersionVaults = "2023-04-01";
        private const string ApiVersionBackupConfig = "2023-04-01";

        public AzureRestApiClientRecoveryServices(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            System.Net.Http.IHttpClientFactory httpClientFactory
        ) : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        { }

        public AzureRecoveryServicesVaultItem[]? GetVaults()
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureRecoveryServicesVaults? vaults = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureRecoveryServicesVaults>(
                            $"/subscriptions/{SubscriptionId}/providers/Microsoft.RecoveryServices/vaults?api-version={ApiVersionVaults}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return vaults?.Items;
        }

        /// <summary>
        /// Returns the deserialized config object itself, with no Items unwrapping. Both names are
        /// inserted into the path as given.
        /// </summary>
        public AzureRecoveryServicesVaultConfig? GetVaultBackupConfig(string resourceGroupName, string vaultName)
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureRecoveryServicesVaultConfig? config = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureRecoveryServicesVaultConfig>(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.RecoveryServices/vaults/{vaultName}/backupconfig/vaultconfig?api-version={ApiVersionBackupConfig}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return config;
        }

        /// <summary>
        /// Returns the jobs of one vault from a single response, or null when the response or its
        /// Items is null; no paging is done.
        /// </summary>
        public AzureBackupJobItem[]? GetBackupJobs(string resourceGroupName, string vaultName)
        {
            HeaderParameters requiredHeaders = GetRequiredHeaders();

            AzureBackupJobs? jobs = System.Threading.Tasks.Task.Run(
                    async () =>
                        await RequestManager.Get<AzureBackupJobs>(
                            $"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.RecoveryServices/vaults/{vaultName}/backupJobs?api-version={ApiVersionVaults}",
                            "application/json",
                            requiredHeaders
                        )
                )
                .Result;

            return jobs?.Items;
        }
    }
}
