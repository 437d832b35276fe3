/*
 * Reads and creates Azure Storage accounts through the Azure Resource Manager REST API for the
 * subscription held by the base client. The read methods list accounts and blob containers and
 * fetch blob service properties and lifecycle management policies. Name availability is checked
 * with a POST, and accounts are created with a PUT. Each call gets its headers from
 * GetRequiredHeaders on the calling thread and runs the RequestManager call on a thread-pool task.
 * It then blocks on Result, so errors arrive wrapped in an AggregateException. Checking a name
 * with StorageAccountNameAvailability before CreateStorageAccount is the natural order, though the
 * code does not enforce it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Base;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientStorageAccounts : AzureRestApiClientBase
    {
        /// <summary>
        /// Shared by the container, blob service, management policy and create requests.
        /// </summary>
        private const string ApiVersionStorageAccounts = "2021-04-01";
        public AzureRestApiClientStorageAccounts(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
                   : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// Subscription-wide listing, no resource group needed; a null response wrapper gives null
        /// rather than an empty array.
        /// </summary>
        public AzureStorageAccountsItem[] GetStorageAccounts()
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureStorageAccounts>("/subscriptions/" + this.SubscriptionId + "/providers/Microsoft.Storage/storageAccounts?api-version=2021-04-01", "application/json", headerParameters);
            }).Result;

            return result?.Items;
        }

        /// <summary>
        /// Containers live under the account's "default" blob service, so the path always goes
        /// through blobServices/default.
        /// </summary>
        public AzureStorageContainerItem[] GetStorageContainers(string resourceGroupName, string accountName)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureStorageContainers>($"/subscriptions/{this.SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Storage/storageAccounts/{accountName}/blobServices/default/containers?api-version={ApiVersionStorageAccounts}", "application/json", headerParameters);
            }).Result;

            return result?.Items;
        }

        public AzureStorageBlobServiceProperties GetBlobServiceProperties(string resourceGroupName, string accountName)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureStorageBlobServiceProperties>($"/subscriptions/{this.SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Storage/storageAccounts/{accountName}/blobServices/default?api-version={ApiVersionStorageAccounts}", "application/json", headerParameters);
            }).Result;

            return result;
        }

        /// <summary>
        /// Reads the account's single "default" lifecycle management policy resource.
        /// </summary>
        public AzureStorageManagementPolicy GetManagementPolicy(string resourceGroupName, string accountName)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureStorageManagementPolicy>($"/subscriptions/{this.SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Storage/storageAccounts/{accountName}/managementPolicies/default?api-version={ApiVersionStorageAccounts}", "application/json", headerParameters);
            }).Result;

            return result;
        }

        /// <summary>
        /// The check is scoped to the subscription path and needs no resource group, so it can run
        /// before the target group exists.
        /// </summary>
        public StorageAccountNameAvailability StorageAccountNameAvailability(string name)
        {
            var headerParameters = GetRequiredHeaders();

            // The anonymous object becomes the POST body; the type string restricts the check to
            // storage account names.
            var requestObject = new
            {
                Name = name,
                Type = "Microsoft.Storage/storageAccounts"
            };

            var result = Task.Run(async () =>
            {
                return await RequestManager.Post<StorageAccountNameAvailability>($"/subscriptions/{this.SubscriptionId}/providers/Microsoft.Storage/checkNameAvailability?api-version=2021-04-01", headerParameters, "application/json", requestObject);
            }).Result;

            return result;
        }

        /// <summary>
        /// Resource group and account name come from the request and form the path, while
        /// request.Body is sent as the PUT payload. A null request fails inside the task and
        /// surfaces from Result.
        /// </summary>
        public AzureStorageAccountsItem CreateStorageAccount(CreateStorageAccountRequest request)
        {
            var headerParameters = GetRequiredHeaders();

            var result = Task.Run(async () =>
            {
                // PUT to a named resource path creates the account at that exact name, so the name
                // should be one that StorageAccountNameAvailability reports as free.
                return await RequestManager.Put<AzureStorageAccountsItem>($"/subscriptions/{this.SubscriptionId}/resourceGroups/{request.ResourceGroupName}/providers/Microsoft.Storage/storageAccounts/{request.AccountName}?api-version={ApiVersionStorageAccounts}", "application/json", headerParameters, request.Body);
            }).Result;

            return result;
        }
    }
}
