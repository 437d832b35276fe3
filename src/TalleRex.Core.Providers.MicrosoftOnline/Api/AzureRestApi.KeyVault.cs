/*
 * Lists the Key Vaults in the subscription, and the secret and key metadata of one vault, through
 * Azure Resource Manager paths. Each call blocks on a Task.Run wrapper around RequestManager.Get.
 * Every method returns null instead of an array when the response deserializes to null.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientKeyVault : AzureRestApiClientBase
    {
        /// <summary>
        /// Used by the secret and key listings. GetKeyVaults writes the same version into its URL
        /// directly.
        /// </summary>
        private const string ApiVersionKeyVault = "2023-07-01";

        public AzureRestApiClientKeyVault(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, System.Net.Http.IHttpClientFactory httpClientFactory)
          : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        public AzureKeyVaultItem[] GetKeyVaults()
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<AzureKeyVaults> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // The list is taken at subscription scope, so vaults from all resource groups are
                // returned.
                return await RequestManager.Get<TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault.AzureKeyVaults>("/subscriptions/" + SubscriptionId + "/providers/Microsoft.KeyVault/vaults?api-version=2023-07-01", "application/json", requiredHeaders);
            });

            return task.Result?.Items;
        }

        public AzureKeyVaultObjectItem[] GetVaultSecretsMetadata(string resourceGroupName, string vaultName)
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<AzureKeyVaultObjects> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // The path addresses the vault resource, so both the vault's resource group and
                // its name are required. Secrets and keys deserialize into the same
                // AzureKeyVaultObjects type.
                return await RequestManager.Get<TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault.AzureKeyVaultObjects>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.KeyVault/vaults/{vaultName}/secrets?api-version={ApiVersionKeyVault}", "application/json", requiredHeaders);
            });

            return task.Result?.Items;
        }

        public AzureKeyVaultObjectItem[] GetVaultKeysMetadata(string resourceGroupName, string vaultName)
        {
            Http.HeaderParameters requiredHeaders = GetRequiredHeaders();
            System.Threading.Tasks.Task<AzureKeyVaultObjects> task = System.Threading.Tasks.Task.Run(async () =>
            {
                // Same request as the secrets call, except for the final keys segment.
                return await RequestManager.Get<TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault.AzureKeyVaultObjects>($"/subscriptions/{SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.KeyVault/vaults/{vaultName}/keys?api-version={ApiVersionKeyVault}", "application/json", requiredHeaders);
            });

            return task.Result?.Items;
        }
    }
}
