/*
 * Replaces a customer's consent entry for an application in Partner Center. The HTTP client
 * factory is stored so the method can build its own RestApiCalls on the current token. It deletes
 * any existing consent for the application id, posts a new one with the given grants, then blocks
 * for a fixed time before returning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{

    /// <summary>
    /// Provides access to the Partner Center REST API for some customer management tasks.
    /// </summary>
    public class PartnerCenterRestApiClientCustomers : PartnerCenterRestApiClientBase
    {
        /// <summary>
        /// Kept so each consent call can build a RestApiCalls instance of its own.
        /// </summary>
        private readonly IHttpClientFactory _clientFactory;

        public PartnerCenterRestApiClientCustomers(string partnerId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(partnerId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
            _clientFactory = httpClientFactory;
        }

        /// <summary>
        /// Adds (or overrides) a application to the customers list of consent applications. Needed for some special applications.
        /// https://docs.microsoft.com/en-us/partner-center/customer-application-consents
        /// </summary>
        public JObject SetCustomerConsentForApplication(string tenantId, string applicationDisplayName, string applicationId, string enterpriseApplicationId, IEnumerable<string> applicationGrants)
        {
            // A fresh instance per call, built from the token current at this moment instead of
            // the cached base property.
            var restApiCalls = new RestApiCalls(RestToken.Token, _clientFactory, "PartnerCenterApiClient");
            // All grants form one scope string, so ["A","B"] becomes "A, B" inside a single grant
            // object.
            var json = new JObject
            {
                ["displayName"] = applicationDisplayName,
                ["applicationId"] = applicationId,
                ["applicationGrants"] = new JArray(JObject.Parse("{" +
                                                                 "\"enterpriseApplicationId\": \"" + enterpriseApplicationId + "\", " +
                                                                 "\"scope\":\"" + string.Join(", ", applicationGrants.ToArray()) + "\"" +
                                                                 "}"))
            };
            // The delete runs first so the post replaces any earlier consent. Both calls block
            // through Wait, so a failed delete throws an AggregateException and the post is never
            // sent.
            restApiCalls.DeleteAsync($"{ResourceUrl}/{ApiVersion}/customers/{tenantId}/applicationconsents/{applicationId}").Wait();
            restApiCalls.PostAsync<JObject>($"{ResourceUrl}/{ApiVersion}/customers/{tenantId}/applicationconsents", json).Wait();
            // Blocks the calling thread for 8 seconds after the post.
            Thread.Sleep(8000);
            // Always returns null. The post's answer is not passed back.
            return default;
        }
    }
}
