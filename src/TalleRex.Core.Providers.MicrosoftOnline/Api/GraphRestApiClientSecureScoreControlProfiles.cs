using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using System;
using System.Net.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientSecureScoreControlProfiles : GraphRestApiClientBase
{
    #region constructors

    /// <summary>
    /// Graph API, Tenant Application Id and Secret access
    /// </summary>
    /// <param name="tenantId">Can be a domain e.g. 'contoso.com' or a guid/string ID e.g. '00000000-0000-0000-0000-000000000000'</param>
    /// <param name="tenantApplicationId">The Azure AD application client/app id with MS Graph Permissions</param>
    /// <param name="tenantApplicationSecret">The Azure AD application client/app secret with MS Graph Permissions</param>
    /// <param name="httpClientFactory">The http client factory</param>
    public GraphRestApiClientSecureScoreControlProfiles(string tenantId, string tenantApplicationId, string tenantApplicationSecret,
        IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    #endregion constructors

    #region SecureScoreControlProfiles

    /// <summary>
    /// A null or blank category returns all control profiles without a filter.
    /// </summary>
    public GraphSecureScoreControlProfiles GetSecureScoreControlProfiles(string controlCategory = null)
    {
        var requestUri = "https://graph.microsoft.com/v1.0/security/secureScoreControlProfiles";

        if (!string.IsNullOrWhiteSpace(controlCategory))
        {
            requestUri = $"{requestUri}?$filter=controlCategory eq '{controlCategory}'";
        }

        // The status is checked by hand, so any status other than 200, including other 2xx codes,
        // throws.
        var responseMessage = RestApiClient.GetAsyncResponseMessage(requestUri).Result;
        if (responseMessage.StatusCode != System.Net.HttpStatusCode.OK)
        {
            var responseContent = responseMessage.Content.ReadAsStringAsync().Result;
            // The exception text carries the URI, the numeric status and the raw response body.
            throw new Exception($"Unxpected error on calling API endpoint:'{requestUri}'. Status Code:'{(int)responseMessage.StatusCode}'. Message:'{responseContent}'");
        }

        // Reads the same response message that was checked above.
        var result = RestApiClient.ProcessAsyncResponseMessage<GraphSecureScoreControlProfiles>(responseMessage).Result;

        return result;
    }

    #endregion SecureScoreControlProfiles
}
