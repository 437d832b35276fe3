/*
 * Fetches the tenant's Apple push notification certificate from the Microsoft Graph v1.0 device
 * management endpoint. The response status decides one of three results: null, an empty
 * certificate object, or the deserialized certificate; any other status throws. The Unauthorized
 * branch parses the error JSON. It returns null only when the code is UnknownError and the message
 * contains Forbidden. Otherwise control falls through to the later checks and ends in the generic
 * exception.
 */
using Microsoft.Identity.Client;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json;
using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientApplePushNotificationCertificate : GraphRestApiClientBase
    {
        #region " Constructors "
        public GraphRestApiClientApplePushNotificationCertificate(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret,httpClientFactory)
        {
        }
        #endregion

        public GraphApplePushNotificationCertificate GetApplePushNotificationCertificate()
        {
            var apiEndpoint = "https://graph.microsoft.com/v1.0/deviceManagement/applePushNotificationCertificate";

            var response = RestApiClient.GetAsyncResponseMessage(apiEndpoint).Result;
            // A 400 response returns null without reading the body.
            if (response.StatusCode == HttpStatusCode.BadRequest) return null;
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // error: "{"error":{"code":"UnknownError","message":"{\"Message\":\"Forbidden - lodTenantCryptoKeyFunctionality\",\"Path\":\"deviceManagement/applePushNotificationCertificate\",\"Authorization\":{\"Code\":\"Forbidden\",\"Action\":\"IntuneAppleCertificate\",\"HubType\":\"DeviceManagement\"}}","innerError":{"date":"2023-02-01T17:35:09","request-id":"*****","client-request-id":"*****"}}}"
                var result2 = response.Content.ReadAsStringAsync().Result;
                // Deserialization can give a null object or a null Error, and the next condition
                // checks both before it reads Code and Message.
                var error = JsonConvert.DeserializeObject<AzureSecurityApiErrorContent>(result2);
                if (error != null && error.Error != null && string.Equals(error.Error.Code, "UnknownError", StringComparison.InvariantCultureIgnoreCase) && error.Error.Message.Contains("Forbidden", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The default Apple Push Notification Certificate is not beeing created yet
                    // Set Intune to defaul state by returning null instead of GraphApplePushNotificationCertificate 
                    return null;
                }
            }
            // Not found gives the caller an object with default property values, which differs
            // from the null returned in the forbidden case.
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                // Return an empty GraphApplePushNotificationCertificate instead of throwing an exception
                return new GraphApplePushNotificationCertificate();
            }
            // Reached by 401 responses that did not match the forbidden pattern, and by every
            // other status except 200, 400 and 404.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                var result1 = response.Content.ReadAsStringAsync().Result;
                throw new Exception($"Unxpected error on calling API endpoint:'{apiEndpoint}'. Status Code:'{(int)response.StatusCode}'. Message:'{result1}'");
            }

            // Only a 200 response arrives here, and its body is deserialized into the certificate
            // entity.
            var tenantApplePushNotificationCertificate = RestApiClient.ProcessAsyncResponseMessage<GraphApplePushNotificationCertificate>(response).Result as GraphApplePushNotificationCertificate;

            return tenantApplePushNotificationCertificate;
        }
    }
}
