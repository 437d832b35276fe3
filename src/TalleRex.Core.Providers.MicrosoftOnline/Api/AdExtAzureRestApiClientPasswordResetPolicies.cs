/*
 * Reads and updates the tenant's password reset policy. An update is read-modify-write: the
 * current policy is fetched untyped, two fields are overwritten, and the whole object is sent back
 * with PUT. Fields the update model does not cover keep the values the server returned.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;

// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AdExtAzureRestApiClientPasswordResetPolicies : AdExtAzureRestApiClientBase
    {
        public AdExtAzureRestApiClientPasswordResetPolicies(string tenantId, string cspApplicationId, string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) : base(tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
        {
        }

        public PasswordResetPoliciesJsonModel GetPasswordResetPolicies()
        {
            return GetPasswordResetPolicies<PasswordResetPoliciesJsonModel>();
        }

        public bool UpdatePasswordResetPolicy(PasswordResetPoliciesUpdateModel updateModel )
        {
            var passwordResetPolicies = GetPasswordResetPolicies<dynamic>();
            // The enum is stored on the fetched object as its integer value.
            passwordResetPolicies["enablementType"] = (int) updateModel.EnablementType;
            var arrayOfGroups = new JArray();
            // Group ids are replaced, not merged. A SelectedGroupId of "g1" sends ["g1"], while a
            // null or whitespace id sends an empty array and clears any enabled groups.
            if (!string.IsNullOrWhiteSpace(updateModel.SelectedGroupId))
            {
                arrayOfGroups.Add(updateModel.SelectedGroupId);
            }
            passwordResetPolicies["passwordResetEnabledGroupIds"] = arrayOfGroups;
            string urlRequest = AdExtAzureUrl + "/api/PasswordReset/PasswordResetPolicies";
            Dictionary<string, string> headerParameters = GenerateHeadersForRequest();
            // Returns the boolean that the PUT response deserializes to; a faulted task reaches
            // the caller as an AggregateException.
            bool result = RestApiClient.PutAsync<bool>(urlRequest, passwordResetPolicies, headerParameters).Result;
            return result;
        }

        /// <summary>
        /// Both public methods use this getter, so the update modifies the same document that a
        /// typed read returns.
        /// </summary>
        private T GetPasswordResetPolicies<T>() where T : class
        {
            var urlRequest = AdExtAzureUrl + "/api/PasswordReset/PasswordResetPolicies?getPasswordResetEnabledGroup=true";
            return  RestApiClient.GetAsync<T>(urlRequest, GenerateHeadersForRequest()).Result;
        }
    }
}
