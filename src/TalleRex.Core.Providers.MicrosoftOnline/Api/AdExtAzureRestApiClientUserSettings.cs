/*
 * Reads and updates tenant directory properties, and reads the B2B policy and B2B directory
 * properties. A second constructor takes an existing AuthorizationToken, which the base class
 * reuses while it is unexpired instead of fetching a new one. The directory-properties calls go
 * through Task.Run before blocking, while the B2B getters block on the task directly.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Authenticators.Entities;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientUserSettings : AdExtAzureRestApiClientBase
    {
        /// <summary>
        /// This is the same address as AdExtAzureUrl plus /api/Directories/Properties. Both the GET
        /// and the PUT use it.
        /// </summary>
        private const string DirectoriesPropertiesUrl =
            "https://main.iam.ad.ext.azure.com/api/Directories/Properties";

        public AdExtAzureRestApiClientUserSettings(string tenantId, string cspApplicationId,
            string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) :
            base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }
        public AdExtAzureRestApiClientUserSettings(string tenantId, 
            string cspApplicationId,
            string cspApplicationSecret, 
            string partnerAdminRefreshToken, 
            AuthorizationToken restToken, 
            IHttpClientFactory httpClientFactory) 
            : base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, restToken, httpClientFactory)
        {
        }

        public DirectoriesPropertiesJsonModel GetDirectoriesProperties()
        {
            return Task.Run(async () => await RestApiClient.GetAsync<DirectoriesPropertiesJsonModel>(DirectoriesPropertiesUrl,
                    GenerateHeadersForRequest()))
                .Result;
        }

        public bool UpdateDirectoriesProperties(DirectoriesPropertiesUpdateModel updateModel)
        {
            // Null properties of updateModel are left out of the JSON, so only set values go into
            // the PUT body. For example, a model with just one property set serializes to a
            // single-member object.
            var directoriesProperties = JsonConvert.SerializeObject(updateModel, Formatting.None,
                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            var headerParameters = GenerateHeadersForRequest();
            // Returns the boolean that the PUT response deserializes to; a failure reaches the
            // caller wrapped in an AggregateException.
            return Task.Run(async () => await RestApiClient.PutAsync<bool>(DirectoriesPropertiesUrl,
                    directoriesProperties, headerParameters))
                .Result;
        }

        public B2BPolicyJsonModel GetB2BPolicy()
        {
            var urlRequest = AdExtAzureUrl + "/api/B2B/b2bPolicy";
            return RestApiClient.GetAsync<B2BPolicyJsonModel>(urlRequest, GenerateHeadersForRequest()).Result;
        }

        public B2BDirectoryPropertiesJsonModel GetB2BDirectoryProperties()
        {
            var urlRequest = AdExtAzureUrl + "/api/Directories/B2BDirectoryProperties";
            return  RestApiClient.GetAsync<B2BDirectoryPropertiesJsonModel>(urlRequest, GenerateHeadersForRequest()).Result;
        }
    }
}
