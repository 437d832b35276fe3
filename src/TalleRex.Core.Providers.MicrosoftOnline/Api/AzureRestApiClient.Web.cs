/*
 * Lists Azure App Service resources through the Azure Resource Manager REST API for the
 * subscription held by the base client: certificates and sites subscription-wide, and backups for
 * one site. Each method gets headers from GetRequiredHeaders, awaits RequestManager.Get on a
 * thread-pool task and blocks on Result. It then unwraps the item array from the response wrapper,
 * passing null through.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiClientWeb : AzureRestApiClientBase
    {
        /// <summary>
        /// One API version shared by all three Web requests.
        /// </summary>
        private const string ApiVersionWeb = "2023-12-01";

        public AzureRestApiClientWeb(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
            : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        public AzureAppServiceCertificateItem[] GetAppServiceCertificates()
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureAppServiceCertificates>($"/subscriptions/{this.SubscriptionId}/providers/Microsoft.Web/certificates?api-version={ApiVersionWeb}", "application/json", headerParameters);
            }).Result;

            return result?.Items;
        }

        /// <summary>
        /// The sites listing covers the whole subscription; its resource group and name can feed
        /// GetAppServiceBackups.
        /// </summary>
        public AzureAppServiceItem[] GetAppServices()
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureAppServices>($"/subscriptions/{this.SubscriptionId}/providers/Microsoft.Web/sites?api-version={ApiVersionWeb}", "application/json", headerParameters);
            }).Result;

            return result?.Items;
        }

        /// <summary>
        /// Backups belong to one site, so resource group and site name are inserted into the path
        /// unchanged and must be valid path segments.
        /// </summary>
        public AzureAppServiceBackupItem[] GetAppServiceBackups(string resourceGroupName, string siteName)
        {
            var headerParameters = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<AzureAppServiceBackups>($"/subscriptions/{this.SubscriptionId}/resourceGroups/{resourceGroupName}/providers/Microsoft.Web/sites/{siteName}/backups?api-version={ApiVersionWeb}", "application/json", headerParameters);
            }).Result;

            return result?.Items;
        }
    }
}
