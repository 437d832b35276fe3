using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Lists AI-related resources across a subscription: Cognitive Services accounts and
    /// deployments, and Machine Learning workspaces.
    /// </summary>
    public class AzureRestApiClientAiServices : AzureRestApiClientBase
    {
        /// <summary>
        /// The two resource providers are versioned separately, so each keeps its own API version.
        /// </summary>
        private const string ApiVersionCognitiveServices = "2023-05-01";
        private const string ApiVersionMachineLearning = "2023-04-01";

        public AzureRestApiClientAiServices(string                tenantId,
                                   string                subscriptionId,
                                   string                tenantApplicationId,
                                   string                tenantApplicationSecret,
                                   System.Net.Http.IHttpClientFactory httpClientFactory) : base(tenantId,
                                                                                                subscriptionId,
                                                                                                tenantApplicationId,
                                                                                                tenantApplicationSecret,
                                                                                                httpClientFactory)
        {
        }

        /// <summary>
        /// Lists accounts in every resource group of the subscription; returns null when the
        /// response is empty.
        /// </summary>
        public AzureCognitiveServicesAccountItem[] GetCognitiveServicesAccounts()
        {
            var requiredHeaders = GetRequiredHeaders();

            return Task.Run(async () =>
                            {
                                return await RequestManager
                                           .Get<AzureCognitiveServicesAccounts>($"/subscriptions/" +
                                                                                SubscriptionId +
                                                                                "/providers/Microsoft.CognitiveServices/accounts" +
                                                                                $"?api-version={ApiVersionCognitiveServices}",
                                                                                "application/json",
                                                                                requiredHeaders);
                            }).Result?.Items;
        }

        /// <summary>
        /// Names go into the path unescaped, so they must be valid Azure resource names without
        /// slashes or query characters.
        /// </summary>
        public AzureCognitiveServicesDeploymentItem[] GetCognitiveServicesDeployments(string resourceGroupName,
                                                                                      string accountName)
        {
            var requiredHeaders = GetRequiredHeaders();

            return Task.Run(async () =>
                            {
                                return await RequestManager
                                           .Get<AzureCognitiveServicesDeployments>($"/subscriptions/{SubscriptionId}/" +
                                                                                   $"resourceGroups/{resourceGroupName}/" +
                                                                                   $"providers/Microsoft.CognitiveServices/accounts/{accountName}/deployments" +
                                                                                   $"?api-version={ApiVersionCognitiveServices}",
                                                                                   "application/json",
                                                                                   requiredHeaders);
                            }).Result?.Items;            
        }

        /// <summary>
        /// Lists workspaces subscription-wide from the first page only; a null response yields null
        /// rather than an empty array.
        /// </summary>
        public AzureMachineLearningWorkspaceItem[] GetMachineLearningWorkspaces()
        {
            var requiredHeaders = GetRequiredHeaders();

            return Task.Run(async () =>
                            {
                                return await RequestManager
                                           .Get<AzureMachineLearningWorkspaces>($"/subscriptions/" +
                                                                                SubscriptionId +
                                                                                "/providers/Microsoft.MachineLearningServices/workspaces" +
                                                                                $"?api-version={ApiVersionMachineLearning}",
                                                                                "application/json",
                                                                                requiredHeaders);
                            }).Result?.Items;
        }
    }
}
